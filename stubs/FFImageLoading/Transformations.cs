// Stand-in for FFImageLoading's transformation types (FFImageLoading, FFImageLoading.Transformations): plain
// classes carrying their settings; nothing is drawn here.
namespace FFImageLoading
{
    /// <summary>An image transformation, identified by its key.</summary>
    public interface ITransformation
    {
        string Key { get; }
    }
}

namespace FFImageLoading.Transformations
{
    public class CircleTransformation : FFImageLoading.ITransformation
    {
        public CircleTransformation() : this(0d, null)
        {
        }

        public CircleTransformation(double borderSize, string borderHexColor)
        {
            BorderSize = borderSize;
            BorderHexColor = borderHexColor;
        }

        public double BorderSize { get; set; }

        public string BorderHexColor { get; set; }

        public string Key => string.Format("CircleTransformation,borderSize={0},borderHexColor={1}", BorderSize, BorderHexColor);
    }
}
