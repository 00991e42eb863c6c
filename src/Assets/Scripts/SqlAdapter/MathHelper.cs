/*
 * Plane geometry helpers for distances, orbits and jump fuel; the ship and system distance methods
 * delegate to GetDistanceBetweenTwoPoints.
 */
using System;

namespace SqlAdapter
{
	public static class MathHelper
	{
		/// <summary>
		/// One second in ticks, 10,000,000.
		/// </summary>
		public const long OneSecConst = 1 * TimeSpan.TicksPerSecond;

		/// <summary>
		/// Fuel is the straight-line distance times 100, truncated toward zero: distance 2.345
		/// gives 234.
		/// </summary>
		public static int GetNeededFuelForJumpToSystem(double systemFromPointX, double systemFromPointY, double systemToPointX, double systemToPointY)
		{
			return (int)(GetDistanceBetweenSystems(systemFromPointX, systemFromPointY, systemToPointX, systemToPointY)*100);
		}

		public static double GetDistanceBetweenShip(double aX, double aY, double bX, double bY)
		{
			return GetDistanceBetweenTwoPoints(aX, aY, bX, bY);
		}

		public static double GetDistanceBetweenSystems(double systemFromPointX, double systemFromPointY, double systemToPointX, double systemToPointY)
		{
			return GetDistanceBetweenTwoPoints(systemFromPointX, systemFromPointY, systemToPointX, systemToPointY);
		}

		public static double GetDistanceBetweenTwoPoints(double aX, double aY, double bX, double bY)
		{
			return Math.Sqrt(Math.Pow(aX - bX, 2) + Math.Pow(aY - bY, 2));
		}

		/// <summary>
		/// Compares squared distances to avoid the square root; the test is strict, so a point
		/// exactly on the circle returns false.
		/// </summary>
		public static bool CheckPointOnCircle(double aX, double aY, double bX, double bY, double r)
		{
			return (aX - bX) * (aX - bX) + (aY - bY) * (aY - bY) < r * r;
		}
		
		/// <summary>
		/// Angle 0 gives (centerX+radius, centerY) and 90 gives about (centerX, centerY+radius), so
		/// angles run counterclockwise with y pointing up.
		/// </summary>
		public static Vector GetPointOnOrbit(double radius, double centerX, double centerY, double angleOnDegree)
		{
			return new Vector(GetXForPointOnOrbit(radius, centerX, angleOnDegree), GetYForPointOnOrbit(radius, centerY, angleOnDegree));
		}
		
		public static double GetXForPointOnOrbit(double radius, double centerX, double angleOnDegree)
		{
			return Math.Cos(DegreeToRadian(angleOnDegree)) * radius + centerX;
		}
		
		public static double GetYForPointOnOrbit(double radius, double centerY, double angleOnDegree)
		{
			return Math.Sin(DegreeToRadian(angleOnDegree)) * radius + centerY;
		}
		
		public static double DegreeToRadian(double angle)
		{
			return Math.PI * angle / 180.0;
		}
	}
}
