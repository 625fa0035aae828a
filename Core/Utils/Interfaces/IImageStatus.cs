/*
 * Declares a callback contract for reporting progress through a sequence of image frames.
 */
namespace Core.Utils.Interfaces
{
    public interface IImageStatus 
    {

        void ShowImageStatus(int currentFrame, int maxFrames);
    }
}
