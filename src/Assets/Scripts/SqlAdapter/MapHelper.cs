/*
 * Places map instances. An instance with a positive OrbitNumber circles the origin at radius
 * OrbitNumber*3, or on a sub-orbit of radius SubOrbitNumber*0.5 around that point, while other
 * instances stay at their start coordinates. The angle grows with server time, so each call
 * recomputes the position and writes it back into the instance through ref.
 */
using System;

namespace SqlAdapter
{
    public static class MapHelper
    {
        private const double MIN_ANGLE = 3;

        public static Vector GetSpaceMapObjectPosition(ref Instance instance)
        {
            if (instance.OrbitNumber > 0)
            {
                double radius = instance.OrbitNumber * 3;
                double subOrbitRadius = instance.SubOrbitNumber * 0.5;
                // Orbit 2 gives radius 6; the sub-orbit reuses StartOrbitAngle but advances by its
                // own number.
                Vector mainObjPosition = MathHelper.GetPointOnOrbit(radius, 0, 0, GetAngleForSpaceObject(instance.OrbitNumber, instance.StartOrbitAngle));
                if (subOrbitRadius == 0)
                {
                    instance.CurrentX = mainObjPosition.x;
                    instance.CurrentY = mainObjPosition.y;
                }
                else
                {
                    Vector subObjPosition = MathHelper.GetPointOnOrbit(subOrbitRadius, mainObjPosition.x, mainObjPosition.y, GetAngleForSpaceObject(instance.SubOrbitNumber, instance.StartOrbitAngle));
                    
                    instance.CurrentX = subObjPosition.x;
                    instance.CurrentY = subObjPosition.y;
                }
            }
            else
            {
                instance.CurrentX = instance.StartX;
                instance.CurrentY = instance.StartY;
            }

            return new Vector(instance.CurrentX, instance.CurrentY);
        }

        /// <summary>
        /// The angle drifts 3 degrees per server hour divided by orbitNumber, counted from
        /// DateTime.MinValue. Only the drift is reduced modulo 360, so for a positive orbitNumber
        /// the result lies between startAngle and startAngle+360. Orbit 2 moves 1.5 degrees per
        /// hour.
        /// </summary>
        public static double GetAngleForSpaceObject(int orbitNumber, double startAngle)
        {
            DateTime currentServerTime = DataSource.Source.GetCurrentServerTime();
            DateTime beginTime = DateTime.MinValue;
            TimeSpan spaceTime = currentServerTime - beginTime;
            double spaceHours = spaceTime.TotalHours;
            return startAngle + (spaceHours * MIN_ANGLE / orbitNumber) % 360;
        }
    }
}
