// Plain stand-in for the media player control (AxWMPLib.AxWindowsMediaPlayer and its WMPLib
// interfaces), with only the members the radio uses. It keeps the playlist, the current item,
// the play state and a running position; it decodes and sounds nothing, and gives every clip a
// nominal length of five minutes.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;

namespace WMPLib
{
    public interface IWMPMedia
    {
        string sourceURL { get; }
        string durationString { get; }
    }

    public interface IWMPPlaylist
    {
        int count { get; }
        IWMPMedia this[int lIndex] { get; }
        void clear();
        void appendItem(IWMPMedia pIWMPMedia);
    }

    /// <summary>
    /// Answers isAvailable["play"], ["pause"], ["stop"], ["next"] and ["previous"].
    /// </summary>
    public interface IWMPAvailability
    {
        bool this[string bstrItem] { get; }
    }

    public interface IWMPControls
    {
        void play();
        void pause();
        void stop();
        void playItem(IWMPMedia pIWMPMedia);
        void next();
        void previous();
        double currentPosition { get; set; }
        string currentPositionString { get; }
        IWMPAvailability isAvailable { get; }
    }

    internal class Media : IWMPMedia
    {
        /// <summary>
        /// Every clip reports this fixed length, so durationString is always "05:00", whereas the
        /// real control reports each media item's own duration.
        /// </summary>
        public const double Duration = 300;

        public Media(string url)
        {
            sourceURL = url;
        }

        public string sourceURL { get; private set; }

        public string durationString
        {
            get { return Player.Format(Duration); }
        }
    }

    internal enum PlayState
    {
        Stopped,
        Paused,
        Playing
    }

    /// <summary>
    /// The player's state, shared by the control, its playlist and its controls.
    /// </summary>
    internal class Player : IWMPPlaylist, IWMPControls, IWMPAvailability
    {
        private readonly List<IWMPMedia> _items = new List<IWMPMedia>();
        private readonly Stopwatch _clock = new Stopwatch();
        private double _position;
        private readonly Action _currentItemChanged;

        public Player(Action currentItemChanged)
        {
            _currentItemChanged = currentItemChanged;
        }

        public int Current = -1;
        public PlayState State = PlayState.Stopped;

        public static string Format(double seconds)
        {
            return TimeSpan.FromSeconds(seconds).ToString(@"mm\:ss");
        }

        public int count
        {
            get { return _items.Count; }
        }

        public IWMPMedia this[int lIndex]
        {
            get { return _items[lIndex]; }
        }

        public void clear()
        {
            _items.Clear();
            Current = -1;
            SetState(PlayState.Stopped, 0);
        }

        /// <summary>
        /// Like the control with auto start on, the first item of a new playlist starts.
        /// </summary>
        public void appendItem(IWMPMedia pIWMPMedia)
        {
            _items.Add(pIWMPMedia);
            if (_items.Count == 1)
            {
                MoveTo(0);
            }
        }

        public void play()
        {
            if (Current < 0 && _items.Count > 0)
            {
                MoveTo(0);
            }
            else if (Current >= 0)
            {
                SetState(PlayState.Playing, currentPosition);
            }
        }

        public void pause()
        {
            if (State == PlayState.Playing)
            {
                SetState(PlayState.Paused, currentPosition);
            }
        }

        public void stop()
        {
            SetState(PlayState.Stopped, 0);
        }

        public void playItem(IWMPMedia pIWMPMedia)
        {
            int index = _items.IndexOf(pIWMPMedia);
            if (index >= 0)
            {
                MoveTo(index);
            }
        }

        public void next()
        {
            if (isAvailable["next"])
            {
                MoveTo(Current + 1);
            }
        }

        public void previous()
        {
            if (isAvailable["previous"])
            {
                MoveTo(Current - 1);
            }
        }

        private void MoveTo(int index)
        {
            Current = index;
            SetState(PlayState.Playing, 0);
            _currentItemChanged();
        }

        private void SetState(PlayState state, double position)
        {
            State = state;
            _position = position;
            _clock.Reset();
            if (state == PlayState.Playing)
            {
                _clock.Start();
            }
        }

        public double currentPosition
        {
            // The position is the wall-clock time since the last state change, capped at 300
            // seconds. Reaching the cap ends nothing here: State stays Playing and the next item
            // never starts by itself, unlike the real player, which moves on when a clip ends.
            get { return Current < 0 ? 0 : Math.Min(Media.Duration, _position + _clock.Elapsed.TotalSeconds); }
            set { SetState(State, Math.Max(0, Math.Min(Media.Duration, value))); }
        }

        public string currentPositionString
        {
            get { return Current < 0 || State == PlayState.Stopped ? string.Empty : Format(currentPosition); }
        }

        public IWMPAvailability isAvailable
        {
            get { return this; }
        }

        bool IWMPAvailability.this[string bstrItem]
        {
            get
            {
                switch (bstrItem)
                {
                    case "play":
                        return _items.Count > 0 && State != PlayState.Playing;
                    case "pause":
                        return State == PlayState.Playing;
                    case "stop":
                        return State != PlayState.Stopped;
                    case "next":
                        return Current >= 0 && Current < _items.Count - 1;
                    case "previous":
                        return Current > 0;
                    // Any other name, such as "fastForward", gives false here, while the real
                    // control answers for those names too.
                    default:
                        return false;
                }
            }
        }

        public IWMPMedia CurrentMedia
        {
            get { return Current < 0 ? null : _items[Current]; }
        }
    }
}

namespace AxWMPLib
{
    using WMPLib;

    public class _WMPOCXEvents_CurrentItemChangeEvent
    {
        public object pdispMedia;

        public _WMPOCXEvents_CurrentItemChangeEvent(object pdispMedia)
        {
            this.pdispMedia = pdispMedia;
        }
    }

    public delegate void _WMPOCXEvents_CurrentItemChangeEventHandler(object sender, _WMPOCXEvents_CurrentItemChangeEvent e);

    /// <summary>
    /// A plain Control rather than an AxHost, whose window Mono cannot create.
    /// </summary>
    public class AxWindowsMediaPlayer : Control, ISupportInitialize
    {
        private readonly Player _player;

        public AxWindowsMediaPlayer()
        {
            _player = new Player(OnCurrentItemChanged);
        }

        public event _WMPOCXEvents_CurrentItemChangeEventHandler CurrentItemChange;

        /// <summary>
        /// OcxState is only held here and never applied, unlike AxHost, which restores the ActiveX
        /// control's saved settings from it.
        /// </summary>
        public AxHost.State OcxState { get; set; }

        /// <summary>
        /// This flag is only stored, and no menu is ever shown, unlike the real control, where it
        /// turns the right-click menu on or off.
        /// </summary>
        public bool enableContextMenu { get; set; }

        public IWMPMedia currentMedia
        {
            get { return _player.CurrentMedia; }
        }

        public IWMPPlaylist currentPlaylist
        {
            get { return _player; }
        }

        public IWMPControls Ctlcontrols
        {
            get { return _player; }
        }

        public IWMPMedia newMedia(string bstrURL)
        {
            return new Media(bstrURL);
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        /// <summary>
        /// Raised on the UI thread after the change, as the control posts its events.
        /// </summary>
        private void OnCurrentItemChanged()
        {
            IWMPMedia media = currentMedia;
            Action raise = () =>
            {
                if (CurrentItemChange != null)
                {
                    CurrentItemChange(this, new _WMPOCXEvents_CurrentItemChangeEvent(media));
                }
            };
            if (IsHandleCreated)
            {
                BeginInvoke(raise);
            }
            else
            {
                raise();
            }
        }
    }
}
