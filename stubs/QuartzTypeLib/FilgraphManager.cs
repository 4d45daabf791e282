// Stand-in for DirectShow's filter graph manager (Windows' quartz.dll, COM), which these machines
// lack: RenderFile loads the named WAV into a SoundPlayer, Run plays it and Pause stops it.
namespace QuartzTypeLib
{
    using System.Media;

    public interface IBasicAudio { }

    public interface IVideoWindow { }

    public interface IMediaEvent { }

    public interface IMediaEventEx { }

    public interface IMediaPosition { }

    public class FilgraphManager : IMediaControl, IBasicAudio, IVideoWindow, IMediaEvent, IMediaEventEx, IMediaPosition
    {
        SoundPlayer player;

        public void _VtblGap1_2()
        {
        }

        public void RenderFile(string strFilename)
        {
            player = new SoundPlayer(strFilename);
            player.Load();
        }

        public void Run()
        {
            player.Play();
        }

        public void Pause()
        {
            player.Stop();
        }
    }
}
