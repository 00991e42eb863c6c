/*
 * Simulates one ship's flight toward a destination in fixed 5 ms steps of server time. UpDate
 * first applies the pending order in NewDest once server time passes its StartTime. It then runs
 * _UpDate, which replays steps from CurrentParameter.LastUpTime until it catches up with the
 * present. Each step turns toward the destination at a fixed rate, accelerates or brakes by a
 * constant amount, and moves along the current heading. IntervalType reports the phase of the last
 * step, and IsFinishPoint reports a stopped ship.
 */
using SqlAdapter;
using System;

public class Move
{
    
    private const float _delta = 0.001f;

    public const float WarpingDelta = 150f * 5;
    private const double _erroDelta = 0.1;
    /// <summary>
    /// t : tik
    /// </summary>
    private const long _upTime = 5;
    private const float _lowBreaking = 1;
    /// <summary>
    /// When the ship is warping and aligned, each step's displacement is multiplied by this value,
    /// and so is the braking distance.
    /// </summary>
    public const float WarpingSpeed = 250;
    public const long WarpingInertia = 1;
    /// <summary>
    /// Computer latestion during download data
    /// </summary>
    private const long _latensi = 50;

    public string Character;
    public string ShipName;
    public float MaxSpeed;
    public long Inertia;
    private double _currentSpeed;
    private float _angleVelocity = 2f;
    public WarpingState WarpingState;

    public CurrentParameter CurrentParameter = new CurrentParameter();
    /// <summary>
    /// A StartTime of long.MaxValue means no order is pending, because server time can never pass
    /// it.
    /// </summary>
    public SetNewDest NewDest = new SetNewDest() { StartTime = long.MaxValue };

    public IntervalType IntervalType = IntervalType.stop;

    public bool IsWarping
    {
        get { return CurrentParameter.IsWarping; }
        set { CurrentParameter.IsWarping = value; }
    }

    private Vector WarpVector;



    /// <summary>
    /// Create a move 
    /// </summary>
    /// <param name="start">position</param>
    /// <param name="maxSpeed">second/km</param>
    /// <param name="inertia">second</param>
    /// <param name="angleVelocity">angle velocity in seconds</param>
    /// <param name="isWarping"></param>
    public Move(string character, string shipName, UnityEngine.Vector2 start, float maxSpeed, float inertia,
      float startAngle, float angleVelocity, bool isWarping = true)
    {
        CurrentParameter.CurrentSpeed = 0;
        Character = character;
        ShipName = shipName;
        CurrentParameter.CurrentPosition = start;
        CurrentParameter.DestPosition = start;
        // Speed is stored per millisecond: maxSpeed 100 becomes 0.1, and inertia 2 becomes Inertia
        // 2000 ms, which is the time needed to reach full speed from rest.
        MaxSpeed = maxSpeed / 1000;
        // The turn per step is 5 times this value, so an angleVelocity of 20 gives 2 here and 10
        // degrees per step.
        _angleVelocity = angleVelocity / 10f;
        CurrentParameter.CurrentAngle = startAngle;
        Inertia = (long)(inertia * 1000);
        CurrentParameter.IsWarping = isWarping;
        CurrentParameter.LastUpTime = ServerTime.ToServerTime(DateTime.Now.Ticks);
    }

    public void UpDate()
    {
        long CurrentTime = ServerTime.ToServerTime(DateTime.Now.Ticks);

        if (CurrentTime > NewDest.StartTime)
        {
            // Snaps to the order's start point only when either axis is off by more than 0.1, so
            // small drift stays instead of causing a jump.
            if (Math.Abs(CurrentParameter.CurrentPosition.x - NewDest.Start.x) > _erroDelta ||
                Math.Abs(CurrentParameter.CurrentPosition.y - NewDest.Start.y) > _erroDelta)
            {
                CurrentParameter.CurrentPosition = NewDest.Start;
            }

            CurrentParameter.DestPosition = NewDest.DestPosition;
            CurrentParameter.CurrentAngle = NewDest.startAngle;
            // Rewinding LastUpTime to the order's start makes _UpDate replay every step since
            // then, so an order that arrives late still catches up to where the ship should be
            // now.
            CurrentParameter.LastUpTime = NewDest.StartTime;
            CurrentParameter.IsWarping = NewDest.IsWarping;
            NewDest.StartTime = long.MaxValue;

            // A stopped ship would make _UpDate return at its first check, so it gets one step of
            // acceleration, MaxSpeed / Inertia * 5, to start moving.
            if (CurrentParameter.CurrentSpeed <= 0)
            {
                CurrentParameter.CurrentSpeed = MaxSpeed / Inertia * _upTime;
            }

        }

        _UpDate(CurrentParameter, CurrentTime);
    }

    private void _UpDate(CurrentParameter CurrentParameter, long CurrentTime)
    {
        // Each pass simulates 5 ms; a call that finds LastUpTime 23 ms behind runs four steps and
        // leaves the 3 ms remainder for the next call.
        while (CurrentParameter.LastUpTime + _upTime <= CurrentTime)
        {
            // остановка
            if (CurrentParameter.CurrentSpeed <= 0)
            {
                // A stopped ship advances one step and returns, so LastUpTime can trail the
                // current time until a new order rewinds it.
                CurrentParameter.CurrentSpeed = 0;
                CurrentParameter.LastUpTime += _upTime;
                IntervalType = IntervalType.stop;
                return;
            }

            double distance = Math.Sqrt(Math.Pow(CurrentParameter.CurrentPosition.x - CurrentParameter.DestPosition.x, 2) +
                    Math.Pow(CurrentParameter.CurrentPosition.y - CurrentParameter.DestPosition.y, 2));
            //если достигли точки назначения - остановка
            if (distance < _delta)
            {
                // Being within 0.001 of the destination counts as arrival; speed is zeroed, but
                // the position is not snapped to the destination.
                CurrentParameter.CurrentSpeed = 0;
                CurrentParameter.LastUpTime += _upTime;
                IntervalType = IntervalType.stop;
                return;
            }

            Vector dest = CurrentParameter.DestPosition - CurrentParameter.CurrentPosition;
            // Heading is in degrees, with 0 pointing along +y and positive angles turning toward
            // -x; this matches the direction vector built below.
            double destAngle = Math.Atan2(-dest.x, dest.y) * 180 / Math.PI;

            //поворот
            if (CurrentParameter.CurrentAngle != destAngle)
            {
                float rotationDelta = _upTime * _angleVelocity;

                // Shifts the target by 360 so the ship turns the short way: current 170 and target
                // -170 differ by 340, so the target becomes 190 and the ship turns 20 degrees up
                // instead of 340 down.
                if (CurrentParameter.CurrentAngle - destAngle >= 180)
                {
                    destAngle += 360;
                }
                else if (destAngle - CurrentParameter.CurrentAngle >= 180)
                {
                    destAngle -= 360;
                }

                if (CurrentParameter.CurrentAngle > 360)
                {
                    CurrentParameter.CurrentAngle -= 360;
                }
                else if (CurrentParameter.CurrentAngle < -360)
                {
                    CurrentParameter.CurrentAngle += 360;
                }

                if (destAngle != CurrentParameter.CurrentAngle)
                {
                    // Turns by rotationDelta per step and lands exactly on the target once it is
                    // within one step, so the heading never overshoots.
                    if (Math.Abs(CurrentParameter.CurrentAngle - destAngle) > rotationDelta)
                    {
                        if (CurrentParameter.CurrentAngle > destAngle)
                        {
                            CurrentParameter.CurrentAngle -= rotationDelta;
                        }
                        else
                        {
                            CurrentParameter.CurrentAngle += rotationDelta;
                        }
                    }
                    else
                    {
                        CurrentParameter.CurrentAngle = destAngle;
                    }
                }
            }

            // full speed
            if (CurrentParameter.CurrentAngle > destAngle - _erroDelta && CurrentParameter.CurrentAngle < destAngle + _erroDelta)
            {
                // Once aligned within 0.1 degrees, full MaxSpeed is allowed; in warp, the braking
                // distance is scaled by WarpingSpeed because the displacement is scaled the same
                // way.
                if (IsWarping)
                {
                    if (distance > MaxSpeed * WarpingSpeed * (Inertia + _upTime) / 2)
                    {
                        IntervalType = IntervalType.speedup;
                        CurrentParameter.CurrentSpeed += (MaxSpeed / Inertia) * _upTime;
                        if (CurrentParameter.CurrentSpeed > MaxSpeed)
                        {
                            IntervalType = IntervalType.fullSpeed;
                            CurrentParameter.CurrentSpeed = MaxSpeed;
                        }
                    }
                    else
                    {
                        CurrentParameter.CurrentSpeed -= (MaxSpeed / Inertia) * _upTime * _lowBreaking;
                        IntervalType = IntervalType.breakingdown;
                    }
                }
                else
                {
                    // СКОРОСТЬ НАБОРОТ ПРИБЛИЖЕНИЕ
                    if (distance > MaxSpeed * (Inertia + _upTime) / 2)
                    {
                        // Braking starts inside MaxSpeed * (Inertia + 5) / 2: with MaxSpeed 0.1
                        // and Inertia 2000, that threshold is 100.25 units.
                        IntervalType = IntervalType.speedup;
                        CurrentParameter.CurrentSpeed += (MaxSpeed / Inertia) * _upTime;
                        if (CurrentParameter.CurrentSpeed > MaxSpeed)
                        {
                            IntervalType = IntervalType.fullSpeed;
                            CurrentParameter.CurrentSpeed = MaxSpeed;
                        }
                    }
                    else
                    {
                        CurrentParameter.CurrentSpeed -= (MaxSpeed / Inertia) * _upTime * _lowBreaking;
                        IntervalType = IntervalType.breakingdown;
                    }
                }
            }
            // м-е ускорения
            else
            {
                // While the ship is still turning, speed is capped at three quarters of MaxSpeed
                // and the warp multiplier is not applied.
                if (distance > MaxSpeed * (Inertia + _upTime) / 2)
                {
                    IntervalType = IntervalType.speedup;
                    CurrentParameter.CurrentSpeed += (MaxSpeed / Inertia) * _upTime;
                    if (CurrentParameter.CurrentSpeed > MaxSpeed * 0.75f)
                    {
                        CurrentParameter.CurrentSpeed = MaxSpeed * 0.75f;
                        IntervalType = IntervalType.fullSpeed;
                    }
                }
                else
                {
                    CurrentParameter.CurrentSpeed -= (MaxSpeed / Inertia) * _upTime * _lowBreaking;
                    IntervalType = IntervalType.breakingdown;
                }


            }

            Vector direction = new Vector(
              -Math.Sin(CurrentParameter.CurrentAngle * Math.PI / 180), //x
              Math.Cos(CurrentParameter.CurrentAngle * Math.PI / 180) // y
              );

            Vector currentSpeed;
            if (CurrentParameter.CurrentAngle > destAngle - _erroDelta &&
                CurrentParameter.CurrentAngle < destAngle + _erroDelta &&
                IsWarping)
            {
                // Each step moves speed times 5 ms along the heading: at full speed 0.1 that is
                // 0.5 units, or 125 when warping.
                currentSpeed = direction * CurrentParameter.CurrentSpeed * _upTime * WarpingSpeed;
            }
            else
            {
                currentSpeed = direction * CurrentParameter.CurrentSpeed * _upTime;
            }

            CurrentParameter.CurrentPosition = CurrentParameter.CurrentPosition + currentSpeed;
            CurrentParameter.LastUpTime += _upTime;
        }
    }

    public IntervalType GetIntervalType()
    {
        return IntervalType;
    }
    internal bool IsFinishPoint()
    {
        // Speed at or below zero counts as finished, which is also true before the first order,
        // since the constructor starts speed at 0.
        if (CurrentParameter.CurrentSpeed <= 0)
        {
            return true;
        }
        return false;
    }
}
