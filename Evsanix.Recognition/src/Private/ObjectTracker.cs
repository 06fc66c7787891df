/*
 * Connects a native object tracker to a managed observer by giving native code four callbacks:
 * barcode appeared, updated, lost and predicted. Three dictionaries keyed by tracking id carry
 * state between callbacks: the latest TrackedBarcode for each id, whether each id has been
 * recognized, and the first recognized native barcode for each id. Appear and update events go
 * through CreateTrackedBarcode, which merges an unrecognized barcode with earlier recognized data
 * and decides whether to animate; a lost event drops the id from all three dictionaries.
 */
using System;
using System.Collections.Generic;

using Evsanix.Recognition.Interop;

namespace Evsanix.Recognition.Private
{
	public class ObjectTracker : IDisposable
{
    public IObjectTrackerObserver Observer { get; set; }

    public ObjectTracker(RecognitionContext recognitionContext, IObjectTrackerObserver observer = null, object data = null)
    {
        Observer = observer;
        userData = data;

        // Kept in a readonly field, so the delegates it holds stay referenced for as long as this
        // object lives.
        callbacks = CreateCallbacks();
        tracker = ScObjectTracker.create(recognitionContext.context, ref callbacks);
    }

    public bool Enabled {
        get { return tracker.value.getObjectTrackerIsEnabled(); }
        set { tracker.value.setObjectTrackerEnabled(value); }
    }

    public IDictionary<uint, TrackedBarcode> TrackedBarcodes {
        get { return trackedBarcodes; }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    ~ObjectTracker()
    {
        Dispose(false);
    }

    private void Dispose(bool disposing)
    {
        if (disposed)
        {
            return;
        }

        disposed = true;

        // The tracker is disposed only on the explicit Dispose path; the finalizer path sets the
        // flag and leaves it alone.
        if (disposing)
        {
            tracker.Dispose();
        }
    }

    private ScObjectTrackerCallbacks CreateCallbacks()
    {
        return new ScObjectTrackerCallbacks()
        {
            on_object_appeared = (barcode, data) =>
            {
                var trackedBarcode = CreateTrackedBarcode(barcode);
                // The callback's own data argument is ignored; observers always receive the
                // userData given to the constructor.
                Observer?.OnAppeared(trackedBarcode, userData);
            },
            on_object_updated = (barcode, data) =>
            {
                var trackedBarcode = CreateTrackedBarcode(barcode);
                Observer?.OnUpdated(trackedBarcode, userData);
            },
            on_object_lost = (type, id, data) =>
            {
                // Ids that never went through appear or update are ignored, so the observer hears
                // nothing about them.
                if (trackedBarcodes.ContainsKey(id))
                {
                    var barcode = trackedBarcodes[id];
                    Observer?.OnLost(barcode, userData);
                    trackedBarcodes.Remove(id);
                    recognizedState.Remove(id);
                    recognizedBarcodes.Remove(id);
                }
            },
            on_object_predicted = (id, quadrilateral, dt, data) =>
            {
                if (trackedBarcodes.ContainsKey(id))
                {
                    var barcode = trackedBarcodes[id];
                    // Changes the stored object in place, so the observer gets the same instance
                    // that the last appear or update event delivered.
                    barcode.DeltaTime = dt;
                    barcode.PredictedLocation = new Quad(quadrilateral);
                    Observer?.OnPredicted(trackedBarcodes[id], userData);
                }
            },
        };
    }

    private TrackedBarcode CreateTrackedBarcode(ScBarcode barcode)
    {
        var trackedBarcode = new TrackedBarcode(barcode);

        var recognized = trackedBarcode.IsRecognized;

        // Only the first recognized native barcode for an id is stored; later recognized ones do
        // not replace it.
        if (recognized)
        {
            if (!recognizedBarcodes.ContainsKey(trackedBarcode.Id))
            {
                recognizedBarcodes.Add(trackedBarcode.Id, barcode);
            }
        }
        else
        {
            ScBarcode recognizedBarcode;

            if (recognizedBarcodes.TryGetValue(trackedBarcode.Id, out recognizedBarcode))
            {
                // Keeps this event's id, type and location but takes the rest of the barcode data
                // from the stored recognized barcode.
                trackedBarcode = new TrackedBarcode(trackedBarcode, recognizedBarcode);
            }
        }

        // The first sighting never animates. While the stored state is false, animation is on only
        // for a barcode that is still unrecognized, and the state takes the new value; once true
        // it stays true and every later event animates. Example: unrecognized, unrecognized,
        // recognized, unrecognized gives false, true, false, true.
        if (!recognizedState.ContainsKey(trackedBarcode.Id))
        {
            trackedBarcode.ShouldAnimateFromPreviousToNextState = false;
            recognizedState.Add(trackedBarcode.Id, recognized);
        }
        else
        {
            if (!recognizedState[trackedBarcode.Id])
            {
                trackedBarcode.ShouldAnimateFromPreviousToNextState = !recognized;
                recognizedState[trackedBarcode.Id] = recognized;
            }
            else
            {
                trackedBarcode.ShouldAnimateFromPreviousToNextState = true;
            }
        }

        // The newest object always replaces the stored one, so later prediction callbacks update
        // this instance.
        if (!trackedBarcodes.ContainsKey(trackedBarcode.Id))
        {
            trackedBarcodes.Add(trackedBarcode.Id, trackedBarcode);
        }
        else
        {
            trackedBarcodes[trackedBarcode.Id] = trackedBarcode;
        }

        return trackedBarcode;
    }

    private Dictionary<uint, TrackedBarcode> trackedBarcodes = new Dictionary<uint, TrackedBarcode>();
    private Dictionary<uint, bool> recognizedState = new Dictionary<uint, bool>();
    private Dictionary<uint, ScBarcode> recognizedBarcodes = new Dictionary<uint, ScBarcode>();
    private readonly SmartPtr<ScObjectTracker> tracker;
    private readonly ScObjectTrackerCallbacks callbacks;
    private readonly object userData;
    private bool disposed = false;
}
}
