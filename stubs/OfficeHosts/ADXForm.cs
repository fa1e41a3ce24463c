// Stand-in for Add-in Express's AddinExpress.Extensions: ADXForm, the Windows Forms form its
// Outlook forms build on.
using System.Windows.Forms;

namespace AddinExpress.Extensions
{
    public class ADXForm : Form
    {
    }
}
