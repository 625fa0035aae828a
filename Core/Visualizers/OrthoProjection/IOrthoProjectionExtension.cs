/*
 * Contract for an extension that is given an output path and asked to finalize.
 */
namespace Core.Visualizers.OrthoProjection {
    public interface IOrthoProjectionExtension {

        void  outputPath(string path);

        void  finalize();

    }
}
