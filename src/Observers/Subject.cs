/*
 * Declares how Observer instances are registered, removed and notified; NotifyObservers takes no
 * arguments.
 */
namespace OutlookAddIn1.Observers
{
    public interface Subject
    {
        void RegisterObserver(Observer o);
        void RemoveObserver(Observer o);
        void NotifyObservers();
    }
}
