/*
 * Extends the media element with bindable playback state: flags for whether start, stop, pause and
 * restart apply, an ended flag, and clip position and duration in seconds. PlayVideo, PauseVideo,
 * StopVideo and RestartVideo set the flags and drive playback, while handlers wired in the
 * constructor react to buffering, opening, ending and unloading. Three dispatcher timers work on
 * the UI thread: one polls position and duration every 100 ms once media opens, and two one-shot
 * timers run Play after a delay. With IsRestart true, reaching the end loops to the start instead
 * of setting IsEnded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace MediaManager
{
    public class REZN8MediaElement : MediaElement
    {
        /// <summary>
        /// Polling timer for growProgBar, created on the first MediaOpened and reused for later
        /// ones.
        /// </summary>
        DispatcherTimer _timer=null;
        /// <summary>
        /// One-shot timer for a delayed Play; it is non-null only while a PlayVideo start is
        /// pending, so repeated calls in that second schedule a single Play.
        /// </summary>
        DispatcherTimer _playtimer = null;
        /// <summary>
        /// One-shot timer shared by RestartVideo and looped endings; while it is pending, further
        /// rewinds seek again but schedule no second Play.
        /// </summary>
        DispatcherTimer _restarttimer = null;
        RoutedEventHandler reBufferingStarted,
                reBufferingEnded,
                reMediaOpened,
                reMediaEnded,
                reUnloaded;

        /// <summary>
        /// Subscribes the element to its own buffering, open, end and unload events, so flags and
        /// timers follow playback without outside wiring.
        /// </summary>
        public REZN8MediaElement()
        {
            reBufferingStarted  = new RoutedEventHandler(myMediaElement_BufferingStarted);
            reBufferingEnded    = new RoutedEventHandler(myMediaElement_BufferingEnded);
            reMediaEnded        = new RoutedEventHandler(myMediaElement_MediaEnded);
            reUnloaded          = new RoutedEventHandler(REZN8MediaElement_Unloaded);
            reMediaOpened       = new RoutedEventHandler(myMediaElement_MediaOpened);

            this.BufferingStarted   += reBufferingStarted;
            this.BufferingEnded     += reBufferingEnded;
            this.MediaOpened        += reMediaOpened;
            this.MediaEnded         += reMediaEnded;
            this.Unloaded += reUnloaded;
        }
        /// <summary>
        /// Unloading stops and closes the media and stops the position timer, so neither playback
        /// nor the timer continues after the element leaves the tree; errors are ignored. The
        /// timer starts again when media opens.
        /// </summary>
        private void REZN8MediaElement_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_timer != null)
                {
                    _timer.Stop();
                }
                CloseTheVideo();
            }
            catch (Exception)
            {}
        }
        /// <summary>
        /// Stop and Close sit in separate try blocks so a failing Stop still lets Close run;
        /// exceptions from either are discarded.
        /// </summary>
        public void CloseTheVideo()
        {
            try
            {
                Stop();
            }
            catch (Exception)
            {}
            try
            {
                Close();
            }
            catch (Exception)
            {}
        }
        

        /// <summary>
        /// IsRestart is read only when media ends, and true makes playback loop. No default is
        /// given, so it starts false like the other flags.
        /// </summary>
        public static readonly DependencyProperty IsRestartProperty = DependencyProperty.Register("IsRestart",
            typeof(bool), typeof(REZN8MediaElement), new PropertyMetadata(OnIsRestartInvalidated));
        public bool IsRestart
        {
            get { return (bool)GetValue(IsRestartProperty); }
            set { SetValue(IsRestartProperty, value); }
        }

        /// <summary>
        /// The change callbacks in this class all have empty bodies; the properties exist to be
        /// read and bound, and changing them does no work here.
        /// </summary>
        private static void OnIsRestartInvalidated(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {}

        /// <summary>
        /// IsEnded becomes true only when playback ends with IsRestart false; PlayVideo,
        /// RestartVideo, BufferingEnded and a looped ending clear it.
        /// </summary>
        public static readonly DependencyProperty IsEndedProperty = DependencyProperty.Register("IsEnded", typeof(bool),
            typeof(REZN8MediaElement), new PropertyMetadata(OnIsEndedInvalidated));
        public bool IsEnded
        {
            get { return (bool)GetValue(IsEndedProperty); }
            set { SetValue(IsEndedProperty, value); }
        }

        private static void OnIsEndedInvalidated(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {}

        /// <summary>
        /// CanStart, CanStop, CanPause and CanRestart are advisory: the play, pause, stop and
        /// restart methods set them but never check them before acting.
        /// </summary>
        public static readonly DependencyProperty CanStartProperty = DependencyProperty.Register("CanStart", typeof(bool),
            typeof(REZN8MediaElement), new PropertyMetadata(OnCanStartInvalidated));
        public bool CanStart
        {
            get { return (bool)GetValue(CanStartProperty); }
            set { SetValue(CanStartProperty, value); }
        }

        private static void OnCanStartInvalidated(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {}

        public static readonly DependencyProperty CanStopProperty = DependencyProperty.Register("CanStop", typeof(bool),
            typeof(REZN8MediaElement), new PropertyMetadata(OnCanStopInvalidated));
        public bool CanStop
        {
            get { return (bool)GetValue(CanStopProperty); }
            set { SetValue(CanStopProperty, value); }
        }

        private static void OnCanStopInvalidated(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {}

        public static readonly DependencyProperty CanPauseProperty = DependencyProperty.Register("CanPause", typeof(bool),
            typeof(REZN8MediaElement), new PropertyMetadata(OnCanPauseInvalidated));
        public bool CanPause
        {
            get { return (bool)GetValue(CanPauseProperty); }
            set { SetValue(CanPauseProperty, value); }
        }

        private static void OnCanPauseInvalidated(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {}

        public static readonly DependencyProperty CanRestartProperty = DependencyProperty.Register("CanRestart", typeof(bool),
            typeof(REZN8MediaElement), new PropertyMetadata(OnCanRestartInvalidated));
        public bool CanRestart
        {
            get { return (bool)GetValue(CanRestartProperty); }
            set { SetValue(CanRestartProperty, value); }
        }

        private static void OnCanRestartInvalidated(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {}

        /// <summary>
        /// Total length in seconds; growProgBar updates it only once the duration is known, so it
        /// stays 0.0 until then.
        /// </summary>
        public static readonly DependencyProperty ClipDurationProperty =
            DependencyProperty.Register("ClipDuration", typeof(double),
            typeof(REZN8MediaElement), new PropertyMetadata(OnClipDurationInvalidated));

        public double ClipDuration
        {
            get { return (double)GetValue(ClipDurationProperty); }
            set { SetValue(ClipDurationProperty, value); }
        }

        private static void OnClipDurationInvalidated(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {}

        /// <summary>
        /// Current position in seconds, refreshed by growProgBar about ten times a second while the
        /// polling timer runs.
        /// </summary>
        public static readonly DependencyProperty ClipPositionProperty =
            DependencyProperty.Register("ClipPosition", typeof(double),
            typeof(REZN8MediaElement), new PropertyMetadata(OnClipPositionInvalidated));

        public double ClipPosition
        {
            get { return (double)GetValue(ClipPositionProperty); }
            set { SetValue(ClipPositionProperty, value); }
        }

        private static void OnClipPositionInvalidated(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {}


        /// <summary>
        /// Displays the position and the total clip duration to the
        /// user
        /// </summary>
        /// <param name="sender">this</param>
        /// <param name="e">no event arguments</param>
        public void growProgBar(Object sender, EventArgs e)
        {
            if (this.Position != null)
            {
                this.ClipPosition = this.Position.TotalSeconds;
            }
            if (this.NaturalDuration != null)
            {
                try
                {
                    // HasTimeSpan is false for a duration not yet known or unbounded, and
                    // ClipDuration then keeps its last value; errors here are swallowed so the
                    // timer keeps ticking.
                    if (this.NaturalDuration.HasTimeSpan == true)
                    {
                        this.ClipDuration = this.NaturalDuration.TimeSpan.TotalSeconds;
                    }
                }
                catch (Exception)
                {}
            }
        }

        /// <summary>
        /// Reopening media restarts the existing polling timer rather than creating another, so one
        /// element runs at most one poll.
        /// </summary>
        private void myMediaElement_MediaOpened(object sender, RoutedEventArgs e)
        {
            if (_timer == null)
            {
                // 100 ms interval on this element's dispatcher, so growProgBar runs on the UI
                // thread and may set dependency properties.
                _timer = new DispatcherTimer(
                        TimeSpan.FromMilliseconds(100),
                        System.Windows.Threading.DispatcherPriority.Normal,
                        growProgBar,
                        this.Dispatcher
                    );

                _timer.Start();
            }
            else
            {
                _timer.Start();
            }
        }

        /// <summary>
        /// Once buffering finishes, the flags are set as for a running clip: stop, pause and
        /// restart allowed, start not.
        /// </summary>
        private void myMediaElement_BufferingEnded(object sender, RoutedEventArgs e)
        {
            this.IsEnded = false; // reset it
            this.CanStop = true;
            this.CanPause = true;
            this.CanStart = false;
            this.CanRestart = true;
        }

        /// <summary>
        /// Only CanPause and CanStart change; CanStop and CanRestart keep whatever values they had.
        /// </summary>
        public void PauseVideo()
        {
            this.CanPause = false;
            this.CanStart = true;
            this.Pause();
        }
        public void PlayVideo()
        {
            // Play runs about one second later from startMediaElement, not here; the flags below
            // change at once, before playback starts.
            if (_playtimer == null)
            {
                _playtimer = new DispatcherTimer(
                          TimeSpan.FromMilliseconds(1000),
                          System.Windows.Threading.DispatcherPriority.Normal,
                          startMediaElement,
                          this.Dispatcher
                      );
                _playtimer.Start();
            }
            this.IsEnded = false; // reset it
            this.CanStop = true;
            this.CanPause = true;
            this.CanStart = false;
            this.CanRestart = true;
        }

        private void startMediaElement(object sender, EventArgs e)
        {
            // Stopping and clearing the timer makes it fire once and lets the next PlayVideo
            // create a fresh one.
            if (_playtimer != null)
            {
                _playtimer.Stop();
                _playtimer = null;
            }
            this.Play();
        }

        /// <summary>
        /// Stopping leaves pause unavailable and start and restart allowed; IsEnded is not touched.
        /// </summary>
        public void StopVideo()
        {
            this.CanStop = false;
            this.CanPause = false;
            this.CanStart = true;
            this.CanRestart = true;
            this.Stop();
        }
        
        public void RestartVideo()
        {
            this.IsEnded = false; // reset it
            this.CanStop = true;
            this.CanPause = true;
            this.CanStart = false;
            this.CanRestart = true;
            this.Stop();
            // Seeking to zero after Stop rewinds the clip; restartMovie then calls Play roughly
            // 100 ms later.
            this.Position = TimeSpan.FromSeconds(0);
            // must add to give time to reset video
            if (_restarttimer == null)
            {
                _restarttimer = new DispatcherTimer(
                          TimeSpan.FromMilliseconds(100),
                          System.Windows.Threading.DispatcherPriority.Normal,
                          restartMovie,
                          this.Dispatcher
                      );
                _restarttimer.Start();
            }
        }
        private void restartMovie(object sender, EventArgs e)
        {
            // Clearing the field makes this a one-shot and lets RestartVideo or a looped ending
            // schedule again.
            if (_restarttimer != null)
            {
                _restarttimer.Stop();
                _restarttimer = null;
            }
            this.Play();
        }

        private void myMediaElement_MediaEnded(object sender, RoutedEventArgs e)
        {
            // Looping repeats the rewind and delayed Play of RestartVideo but leaves CanRestart as
            // it was.
            if (this.IsRestart == true) // restart the file playback
            {
                this.Stop();
                this.Position = TimeSpan.FromSeconds(0);
                // must add to give time to reset video
                if (_restarttimer == null)
                {
                    _restarttimer = new DispatcherTimer(
                              TimeSpan.FromMilliseconds(100),
                              System.Windows.Threading.DispatcherPriority.Normal,
                              restartMovie,
                              this.Dispatcher
                          );
                    _restarttimer.Start();
                }
                this.CanStop = true;
                this.CanPause = true;
                this.CanStart = false;
                this.IsEnded = false; // reset it
                return;
            }

            // Without looping only IsEnded changes; the Can flags keep whatever values they had.
            this.IsEnded = true;
        }

        /// <summary>
        /// Buffering start has an empty handler; the flags change only when buffering ends.
        /// </summary>
        private void myMediaElement_BufferingStarted(object sender, RoutedEventArgs e)
        {
        }


    }
}
