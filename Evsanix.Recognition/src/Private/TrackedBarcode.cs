/*
 * Extends Barcode with tracking data: a tracking id and type, the current location, and a
 * predicted location with its time delta, which are filled in only after construction.
 */
using Evsanix.Recognition.Interop;

namespace Evsanix.Recognition.Private
{
	public class TrackedBarcode : Barcode
{
    public TrackedObjectType Type { get; private set; }
    public uint Id { get; private set; }

    public Quad Location { get; internal set; }

    public Quad PredictedLocation { get; internal set; }

    public float DeltaTime {  get; internal set; }

    public bool ShouldAnimateFromPreviousToNextState { get; internal set; }

    internal TrackedBarcode(ScBarcode native) : base(native)
    {
        Type = native.getType();
        Id = native.getId();

        Location = new Quad(native.getLocation());
    }

    /// <summary>
    /// Takes id, type and location from copy but passes native to the base class, so all inherited
    /// Barcode data comes from native.
    /// </summary>
    internal TrackedBarcode(TrackedBarcode copy, ScBarcode native) : base(native)
    {
        Type = copy.Type;
        Id = copy.Id;

        Location = copy.Location;
    }
}
}
