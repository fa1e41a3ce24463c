// Stand-in for the CaldeDor transfer server: a small HTTPS service (Kestrel, minimal APIs) answering
// every endpoint the Outlook add-in calls. It listens on env CALDEDOR_STANDIN_URL (default
// https://127.0.0.1:5443) with the certificate trust-cert.sh makes, and keeps its data under
// env CALDEDOR_STANDIN_DATA (default /tmp/caldedor-standin).
using System.Security.Cryptography.X509Certificates;

var builder = WebApplication.CreateBuilder(args);

// trust-cert.sh writes the certificate to <data>/cert when the data folder is given, else to bin-cert here.
string certificateFolder = Environment.GetEnvironmentVariable("CALDEDOR_STANDIN_DATA") != null
    ? Path.Combine(StandInStore.DataDir, "cert")
    : Path.Combine(builder.Environment.ContentRootPath, "bin-cert");
X509Certificate2 certificate = X509CertificateLoader.LoadPkcs12FromFile(Path.Combine(certificateFolder, "caldedor-standin.pfx"), null);

builder.WebHost.UseUrls(Environment.GetEnvironmentVariable("CALDEDOR_STANDIN_URL") ?? "https://127.0.0.1:5443");
builder.WebHost.ConfigureKestrel(kestrel => kestrel.ConfigureHttpsDefaults(https => https.ServerCertificate = certificate));
// Answers are compressed when the request asks for it, as the transfer server does.
builder.Services.AddResponseCompression(compression => compression.EnableForHttps = true);

var app = builder.Build();
app.UseResponseCompression();

app.MapDeviceEndpoints();
app.MapSettingsEndpoints();
app.MapContactEndpoints();
app.MapScanEndpoints();
app.MapUploadEndpoints();

app.Run();
