/*
 * Holds a target element area and a distance tolerance derived from it. The tolerance uses a
 * percentage shared by every instance, so Percentage must be called before construction, or the
 * tolerance comes out as 0.
 */
using System;

namespace MMESH
{
  public class RegionParameter
  {
    private static double _percentage;

    #region Constructors

    public RegionParameter(double a)
    {
      Area = a;
      Tolrance = GetDistanceTolrance(a * _percentage);
    }

    #endregion

    #region Properties

    public double Area { get; set; }
    public double Tolrance { get; set; }

    #endregion

    public static double GetDistanceTolrance(double area)
    {
      // Half the side of an equilateral triangle with the given area: an area of √3 gives side 2
      // and result 1.
      return Math.Sqrt(area * 4 / Math.Sqrt(3.0)) * 0.5;
    }

    public static void Percentage(double val)
    {
      _percentage = val;
    }
  }
}
