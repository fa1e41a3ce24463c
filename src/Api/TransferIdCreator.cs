/*
 * Produces a transfer id by generating random ids and asking the server through APIManager.CheckId
 * whether each one is allowed. Up to six ids are tried, the first plus five retries, before an
 * error Result is returned. ConfigureAwait(false) lets the continuations run without the caller's
 * synchronization context.
 */
using OutlookAddIn1.Sys;
using OutlookAddIn1.Utilities;
using System.Threading.Tasks;

namespace OutlookAddIn1.Api
{
    public class TransferIdCreator
    {

        public static async Task<Result<string>> GenerateID()
        {
            EventLogger.LogDebug("Generating CaldeDor Id.", "");
            string id = RandomGenerator.GenerateTransferId();
            int checkCntr = 0;

            bool onlineIdAllowed = await APIManager.CheckId(id).ConfigureAwait(false);
            while (!onlineIdAllowed && checkCntr < 5)
            {
                EventLogger.LogDebug("Not a valid Id, trying again", "");
                id = RandomGenerator.GenerateTransferId();
                checkCntr++;
                onlineIdAllowed = await APIManager.CheckId(id).ConfigureAwait(false);
            }

            // Reached only when the sixth check also failed; the same text is both logged and
            // returned.
            if (!onlineIdAllowed)
            {
                EventLogger.LogError("CaldeDor: Unable to create unique Token, cancelling transfer! \nPlease inform your system administrator to call CaldeDor support.", "");
                return Result<string>.Error("CaldeDor: Unable to create unique Token, cancelling transfer! \nPlease inform your system administrator to call CaldeDor support.");
            }
            EventLogger.LogDebug("Valid Id created: " + id, "");
            return Result<string>.Success(id);
        }
    }
}
