/*
 * Holds a ship's simulated motion state: position, destination, heading in degrees, speed, and the
 * server-millisecond time that Move's step loop has reached.
 */
using SqlAdapter;
using UnityEngine;

public class CurrentParameter {
    public Vector CurrentPosition;
    public Vector DestPosition;
    public double CurrentAngle;
    public double CurrentSpeed;
    public long LastUpTime;
    public bool IsWarping;

    /// <summary>
    /// Copies both positions into new Vector objects, so changing the clone's vectors leaves the
    /// original's untouched.
    /// </summary>
    internal CurrentParameter Clone()
    {
        return new CurrentParameter()
        {
            CurrentAngle = this.CurrentAngle,
            CurrentPosition = new Vector(this.CurrentPosition.x, this.CurrentPosition.y),
            CurrentSpeed = this.CurrentSpeed,
            DestPosition = new Vector(this.DestPosition.x,this.DestPosition.y),
            LastUpTime = this.LastUpTime,
            IsWarping = this.IsWarping
        };
    }
}
