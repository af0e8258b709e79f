/*
 * A contract with one method that plays an audio file given its name.
 */
namespace CyroTro.Xamarin
{
    public interface ISoundPlayer
    {
        void PlayAudioFile(string fileName);
    }
}
