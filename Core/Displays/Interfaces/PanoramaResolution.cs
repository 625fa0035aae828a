/*
 * Enumerates two panorama resolution levels, LOW and BEST, with implicit values 0 and 1.
 */
namespace Core.Displays.Interfaces {
    public enum PanoramaResolution {
        LOW,
        BEST
    };
}
