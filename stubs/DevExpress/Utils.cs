// Stands in for DevExpress.Utils (DevExpress Data/Utils v15.1, commercial): the point type of the
// report controls' locations and the three-state boolean of the chart legend.
namespace DevExpress.Utils
{
    /// <summary>A location in report units.</summary>
    public struct PointFloat
    {
        public PointFloat(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float X { get; set; }

        public float Y { get; set; }
    }

    public enum DefaultBoolean
    {
        True,
        False,
        Default
    }
}
