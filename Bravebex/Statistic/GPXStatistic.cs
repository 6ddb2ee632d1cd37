/*
 * Splits a GPS track into legs between two track points and derives each leg's distance, duration,
 * speed and a movement class from speed and slope. A leg can also give the shortest planar
 * distance from any coordinate to its segment, and estimate when that coordinate was passed by
 * interpolating the two end times. PointD carries plain X/Y values so the segment geometry can run
 * on ordinary doubles.
 */
using System;
using ch.taldevik.GPXLib;
using System.ComponentModel;


namespace Bravebex.Statistic
{
    public class Leg
    {
        /// <summary>
        /// Classes that a leg can be given, with German display labels in Description attributes;
        /// the constructor only ever assigns STANDING, FOOT, BICYCLE or MOTOR.
        /// </summary>
        public enum SpeedClassEnum
        {
            [Description("Unbekannt")]
            UNKNOWN=0,
            [Description("Stillstand")]
            STANDING,
            [Description("Zu Fuss")]
            FOOT,
            [Description("Velo")]
            BICYCLE,
            [Description("Motorfahrzeug")]
            MOTOR,
            [Description("Total")]
            TOTAL
        }

        protected TrackPoint fromTrackpoint;
        protected TrackPoint toTrackpoint;

        protected double distance;
        protected double duration;
        protected double speed;
        /// <summary>
        /// Not set by the constructor, so it stays 0 until a caller assigns SmoothedSpeed.
        /// </summary>
        protected double smoothedSpeed;

        protected SpeedClassEnum speedClass;

        public Leg(TrackPoint fromTrackpoint, TrackPoint toTrackpoint)
        {
            this.fromTrackpoint = fromTrackpoint;
            this.toTrackpoint = toTrackpoint;

            distance = fromTrackpoint.Distance(toTrackpoint);
            duration = (toTrackpoint.Time - fromTrackpoint.Time).TotalSeconds;

            // A zero or negative duration gives speed 0 rather than dividing by zero or going
            // negative.
            speed = (duration > 0) ? distance / duration : 0;
            double delta_h = (toTrackpoint.Elevation - fromTrackpoint.Elevation);
            // Elevation change per unit of distance, positive uphill; 0 when the two points share
            // a position.
            double max_pitch = distance > 0 ? delta_h / distance : 0;

            // Scales every threshold by one minus the slope: uphill lowers them and downhill
            // raises them. For example, at slope 0.1 the foot limit becomes 7/3.6*0.9, about 1.75.
            double f = (1 - max_pitch);
            // The limits are km/h values divided by 3.6, so they match speed only if distance is
            // in metres and duration in seconds; the checks run in ascending order, so the first
            // limit the speed falls under decides the class.
            if (speed < 0.1 * f)
                speedClass = SpeedClassEnum.STANDING;
            else if (speed < 7.0 / 3.6 * f)
                speedClass = SpeedClassEnum.FOOT;
            else if (speed < 32.0 / 3.6 * f)
                speedClass = SpeedClassEnum.BICYCLE;
            else
                speedClass = SpeedClassEnum.MOTOR;
          
        }

        public double HoehenDiff
        {
            get { return toTrackpoint.Elevation - fromTrackpoint.Elevation; }
        }

        /// <summary>
        /// Planar distance from the coordinate to this leg's segment, using the coordinates' X/Y
        /// values; the closest point is computed but discarded.
        /// </summary>
        public double GetDistance(WGS84Coordinate coord)
        {
            PointD closest;
            return FindDistanceToSegment(new PointD(coord), new PointD(fromTrackpoint), new PointD(toTrackpoint), out closest);
        }



        /// <summary>
        /// Treats the coordinate's share of the summed distances to both ends as its fraction along
        /// the leg. For example, with s1=30 and s2=10, z=0.75, giving the time 75% of the way from
        /// start to end. When the two distances sum to 1 or less, the start time is returned.
        /// </summary>
        public DateTime GetInterpolatedTime(WGS84Coordinate coord)
        {
            double s1 = coord.Distance(fromTrackpoint);
            double s2 = coord.Distance(toTrackpoint);

            DateTime interpolatedTime = fromTrackpoint.Time;
            if (s1 + s2 > 1)
            {
                double z = s1 / (s1 + s2);
                long x = fromTrackpoint.Time.Ticks + (long)(z * (toTrackpoint.Time.Ticks - fromTrackpoint.Time.Ticks));
                interpolatedTime = new DateTime(x);
            }

            return interpolatedTime;
        }

        /// <summary>
        /// Projects pt onto the line through p1 and p2 and clamps the parameter t to [0,1]. For
        /// example, with p1=(0,0), p2=(10,0) and pt=(5,3), t=0.5, closest=(5,0) and the result is
        /// 3. When t&lt;0 the distance is measured to p1; when t&gt;1 it is measured to p2.
        /// </summary>
        private static double FindDistanceToSegment(PointD pt, PointD p1, PointD p2, out PointD closest)
        {
            double dx = p2.X - p1.X;
            double dy = p2.Y - p1.Y;
            if ((Math.Abs(dx - 0) < WGS84Coordinate.EPSILON) && (Math.Abs(dy - 0) < WGS84Coordinate.EPSILON))
            {
                // It's a point not a line segment.
                closest = p1;

                dx = pt.X - p1.X;
                dy = pt.Y - p1.Y;
                return Math.Sqrt(dx * dx + dy * dy);
            }

            // Calculate the t that minimizes the distance.
            double t = ((pt.X - p1.X) * dx + (pt.Y - p1.Y) * dy) /
                (dx * dx + dy * dy);

            // See if this represents one of the segment's
            // end points or a point in the middle.
            if (t < 0)
            {
                closest = new PointD(p1.X, p1.Y);
                dx = pt.X - p1.X;
                dy = pt.Y - p1.Y;
            }
            else if (t > 1)
            {
                closest = new PointD(p2.X, p2.Y);
                dx = pt.X - p2.X;
                dy = pt.Y - p2.Y;
            }
            else
            {
                closest = new PointD(p1.X + t * dx, p1.Y + t * dy);
                dx = pt.X - closest.X;
                dy = pt.Y - closest.Y;
            }

            return Math.Sqrt(dx * dx + dy * dy);
        }


        public double Distance
        {
            get
            {
                return this.distance;
            }
            set
            {
                this.distance = value;
            }
        }
        public double Duration
        {
            get
            {
                return this.duration;
            }
            set
            {
                this.duration = value;
            }
        }
        public double Speed
        {
            get
            {
                return this.speed;
            }
            set
            {
                this.speed = value;
            }
        }
        public double SmoothedSpeed
        {
            get
            {
                return this.smoothedSpeed;
            }
            set
            {
                this.smoothedSpeed = value;
            }
        }
        public  TrackPoint FromTrackpoint { get { return this.fromTrackpoint; } }
        public TrackPoint ToTrackpoint { get { return this.toTrackpoint; } }

        public SpeedClassEnum SpeedClass
        {
            get { return speedClass; }
            set { speedClass = value; }
        }
    }
    /// <summary>
    /// Mutable planar point taking its X and Y from a WGS84Coordinate or from explicit values, used
    /// by the segment math in Leg.
    /// </summary>
    public class PointD
    {
        protected double x;
        protected double y;

        public PointD(WGS84Coordinate coord)
        {
            x = coord.X;
            y = coord.Y;
        }
        public PointD(double x, double y)
        {
            this.x = x;
            this.y = y;
        }
        public double X
        {
            get
            {
                return this.x;
            }
            set
            {
                this.x = value;
            }
        }
        public double Y
        {
            get
            {
                return this.y;
            }
            set
            {
                this.y = value;
            }
        }
    }
}
