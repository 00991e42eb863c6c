/*
 * Carries a movement order for a named ship: start point, destination, starting heading, warp
 * flag, and the server time at which Move.UpDate applies it.
 */
using SqlAdapter;

public class SetNewDest
{
    public Vector Start = new Vector();
    public Vector DestPosition = new Vector();
    public double startAngle;
    public long StartTime;
    public bool IsWarping;

    public string Character;
    public string ShipName;

    public SetNewDest Clone()
    {
        // Clones both vectors, so the copy's points can be changed independently of the original.
        return new SetNewDest()
        {
            Character = this.Character,
            ShipName = this.ShipName,
            Start = this.Start.Clone(),
            DestPosition = this.DestPosition.Clone(),
            startAngle = this.startAngle,
            IsWarping = this.IsWarping,
            StartTime = this.StartTime
        };
    }
}
