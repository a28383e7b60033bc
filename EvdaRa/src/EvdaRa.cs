/*
 * Represents a weighted 2-D radar sample: RadarPoint wraps a System.Windows.Point, and
 * IRadarDevice.GetSpectrumAsync returns lists of it.
 */
using System.Windows;

namespace EvdaRa
{
    public class EvdaRa
    {
        public EvdaRa()
        {

        }

    }

    public class RadarPoint
    {
        /// <summary>
        /// Point is a struct held in a field, so setting xyPoint.X changes this instance's
        /// coordinate in place.
        /// </summary>
        Point xyPoint;
        double weight;

        public double X
        {
            get { return xyPoint.X; }
            set { xyPoint.X = value; }
        }
        public double Y
        {
            get { return xyPoint.Y; }
            set { xyPoint.Y = value; }
        }
        public double Weight
        {
            get { return weight; }
            set { weight = value; }
        }

        public RadarPoint()
        {
            X = Y = 0;
            // Constructors that take no weight set it to 0.1.
            Weight = 0.1;
        }
        public RadarPoint(double x, double y)
        {
            xyPoint.X = x; xyPoint.Y = y;
            Weight = 0.1;
        }
        public RadarPoint(double x, double y, double w)
        {
            xyPoint.X = x; xyPoint.Y = y;
            Weight = w;
        }
    }

}
