// Stand-in for Windows Media Player's COM interop (WMPLib). There is no COM and no sound device
// here, so this player only keeps the URL it is given and its play state; it makes no sound.
namespace WMPLib
{
    public enum WMPPlayState
    {
        wmppsUndefined = 0,
        wmppsStopped = 1,
        wmppsPaused = 2,
        wmppsPlaying = 3
    }

    public class WindowsMediaPlayerClass
    {
        private string url;
        private WMPPlayState playState = WMPPlayState.wmppsUndefined;

        public int volume { get; set; }

        // Setting a URL starts playing it.
        public void IWMPPlayer_set_URL(string bstrURL)
        {
            url = bstrURL;
            playState = WMPPlayState.wmppsPlaying;
        }

        public WMPPlayState IWMPPlayer2_get_playState()
        {
            return playState;
        }

        // Resumes the URL that was set; without one there is nothing to play.
        public void play()
        {
            if (url != null) playState = WMPPlayState.wmppsPlaying;
        }

        public void pause()
        {
            if (playState == WMPPlayState.wmppsPlaying) playState = WMPPlayState.wmppsPaused;
        }
    }
}
