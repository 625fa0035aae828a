/*
 * Describes a rectangle by x, y and z coordinates, a width and a height, tagged as horizontal or
 * vertical.
 */
namespace Core.Visualizers.OrthoProjection.interfaces {
    public interface IRectangleDescription {
        RectangleDescriptionType Type { get; }
        double x { get; }
        double y { get; }
        double z { get; }
        double width { get; }
        double height { get; }
    }
    public enum RectangleDescriptionType {
        HORIZONTAL,
        VERTICAL
    }
}
