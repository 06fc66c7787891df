/*
 * The observer receives each tracking event with a TrackedBarcode and a data object;
 * TrackedObjectType's value 1 matches the native barcode type.
 */
namespace Evsanix.Recognition.Private {
    public interface IObjectTrackerObserver {
        void OnAppeared(TrackedBarcode trackedObject, object data);
        void OnUpdated(TrackedBarcode trackedObject, object data);
        void OnLost(TrackedBarcode trackedObject, object data);
        void OnPredicted(TrackedBarcode trackedObject, object data);
    }

    public enum TrackedObjectType : uint {
        Barcode = 1,
    }
}
