/*
 * Runs as a minimized window, hidden from the taskbar, that plays game sounds in response to short
 * text files in the working directory. On load it saves the current wave-out volume and derives a
 * lower muted level from it. A fast timer waits for Song.txt to name a song, plays that name plus
 * .wav, then stops itself. A second timer polls MissedNote.txt to lower, restore or pause audio or
 * to close the window, and polls Cheer-Boo.txt to start a boo or cheer clip through a DirectShow
 * filter graph. Separate timers re-arm each clip after a delay, and closing puts the saved volume
 * back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;
using System.Media;


namespace Sitar_Hero_Sound_Engine
{
    public class Form1 : System.Windows.Forms.Form
    {
 
        /// <summary>
        /// These hold only the latest boo or cheer graph; each Boo or Cheer call replaces all of
        /// them with a new FilgraphManager and its interfaces, so MissedNote can reach only that
        /// latest clip.
        /// </summary>
        QuartzTypeLib.FilgraphManager m_objFilterGraph = null;
        QuartzTypeLib.IBasicAudio m_objBasicAudio = null;
        QuartzTypeLib.IVideoWindow m_objVideoWindow = null;
        QuartzTypeLib.IMediaEvent m_objMediaEvent = null;
        QuartzTypeLib.IMediaEventEx m_objMediaEventEx = null;
        QuartzTypeLib.IMediaPosition m_objMediaPosition = null;
        QuartzTypeLib.IMediaControl m_objMediaControl = null;
        private string appPath;
        int Counter = 0;
        /// <summary>
        /// Set when a boo starts and cleared by ResetBoo_Tick, so a 'b' seen on a 30 ms tick
        /// doesn't restart the clip; cheerrepeat does the same with ResetCheer.
        /// </summary>
        bool boorepeat = false;
        bool cheerrepeat = false;
        private string Song = "";
        private string MissNote = "";
        bool SongFinished = true;
        /// <summary>
        /// Packed winmm volume: the low word is the left channel and the high word the right, each
        /// from 0 to 0xFFFF.
        /// </summary>
        private uint Volume;
        uint Mute = 40;
        private string Contents = "";
        private enum MediaStatus
        {
            None = 0,
            Stopped = 1,
            Paused = 2,
            Running = 3,
        };


        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Timer CheckFile;
        private System.Windows.Forms.Timer CheckSong;
        private System.Windows.Forms.Timer ResetBoo;
        private System.Windows.Forms.Timer ResetCheer;
        private System.Windows.Forms.Timer SongLength;

        public Form1()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        [DllImport("winmm.dll")]
        public static extern int waveOutGetVolume(IntPtr hwo, out uint dwVolume);

        [DllImport("winmm.dll")]
        public static extern int waveOutSetVolume(IntPtr hwo, uint dwVolume);

        private void Form1_Load(object sender, EventArgs e)
        {
            // IntPtr.Zero selects wave-out device 0; the level read here is the one restored on
            // 'h' and on closing.
            waveOutGetVolume(IntPtr.Zero, out Volume);

            // Integer division first, so the muted level is about a fifth of the saved volume;
            // e.g. 0xFFFFFFFF (both channels full) / 10 * 2 = 0x33333332 for the whole packed value.
            Mute = ((Volume / 10) * 2);

            appPath = Path.GetDirectoryName(Application.ExecutablePath);

                  Song = ReadSong();
  
        }

       /// <summary>
       /// Each tick handles MissedNote.txt first and then Cheer-Boo.txt, and only the first
       /// character of each file matters.
       /// </summary>
       private void CheckFile_Tick(object sender, EventArgs e)
        {
            MissedNote();
            // If the file is missing or locked, the exception is dropped and Contents keeps its
            // last value, so the previous command is checked again.
            try
            {
                TextReader tr = new StreamReader("Cheer-Boo.txt");
                Contents = tr.ReadToEnd();
                tr.Close();
            }
            catch (Exception er)
            {
            }
            if (Contents.StartsWith("b"))
                Boo();
            if (Contents.StartsWith("c"))
                Cheer();

        }

        private void CheckSong_Tick(object sender, EventArgs e)
        {
           ReadSong();
            // An empty file or a lone space counts as no song yet.
            if (Song != "" && Song != " ")
            {
               PlaySong();
               // Stopping the timer means the song is started only once per run.
               CheckSong.Enabled = false;
            }

        }
        private void PlaySong()
        {
            try
            {
                // Play returns at once while the sound plays; e.g. Song "intro" plays intro.wav
                // from the working directory, and any failure is ignored.
                SoundPlayer song = new SoundPlayer();
                song.SoundLocation = Song + ".wav";
                song.Play();
            }

            catch (Exception er)
            {
            }
        }
        /// <summary>
        /// Returns the previous Song when the file can't be read, so a failed read never clears a
        /// song already seen.
        /// </summary>
        private string ReadSong()
        {
            try
            {
                TextReader tr = new StreamReader("Song.txt");
                Song = tr.ReadToEnd();
                tr.Close();
            }

            catch (Exception er)
            {
            }
            return Song;
        }

        private void Boo()
        {
           
           if (!boorepeat)
            {
                // A new graph is built for every boo, rendered from boo.wav and started; the casts
                // below all refer to this one COM object.
                m_objFilterGraph = new QuartzTypeLib.FilgraphManager();
                m_objFilterGraph.RenderFile("boo.wav");
                m_objBasicAudio = m_objFilterGraph as QuartzTypeLib.IBasicAudio;
                m_objMediaEvent = m_objFilterGraph as QuartzTypeLib.IMediaEvent;
                m_objMediaEventEx = m_objFilterGraph as QuartzTypeLib.IMediaEventEx;
                m_objMediaPosition = m_objFilterGraph as QuartzTypeLib.IMediaPosition;
                m_objMediaControl = m_objFilterGraph as QuartzTypeLib.IMediaControl;

                m_objMediaControl.Run();

                // Emptying Cheer-Boo.txt consumes the 'b', so the next CheckFile tick finds no
                // command.
                TextWriter sw = new StreamWriter("Cheer-Boo.txt");
                sw.Write("");
                sw.Close();
                boorepeat = true;
                // ResetBoo fires after 18 s to allow another boo; it stays enabled, so it keeps
                // clearing the flag every 18 s.
                ResetBoo.Enabled = true;
                
            }
                
        }

        private void Cheer()
        {
            if (!cheerrepeat)
            {
                m_objFilterGraph = new QuartzTypeLib.FilgraphManager();
                m_objFilterGraph.RenderFile("cheer.wav");
                m_objBasicAudio = m_objFilterGraph as QuartzTypeLib.IBasicAudio;
                m_objMediaEvent = m_objFilterGraph as QuartzTypeLib.IMediaEvent;
                m_objMediaEventEx = m_objFilterGraph as QuartzTypeLib.IMediaEventEx;
                m_objMediaPosition = m_objFilterGraph as QuartzTypeLib.IMediaPosition;
                m_objMediaControl = m_objFilterGraph as QuartzTypeLib.IMediaControl;

                m_objMediaControl.Run();
               
                cheerrepeat = true;
                // ResetCheer clears cheerrepeat after 20 s.
                ResetCheer.Enabled = true;
            }
        }

        /// <summary>
        /// Acts on the first character of MissedNote.txt: 'h' restores the saved volume, 'm' lowers
        /// it to Mute or pauses the last clip for one song, and 'e' closes the window.
        /// </summary>
        private void MissedNote()
        {
            try
            {
                TextReader tr = new StreamReader("MissedNote.txt");
                MissNote = tr.ReadToEnd();
                tr.Close();
            }
            catch (Exception er)
            {
            }

            if (MissNote.StartsWith("h"))
                {
                    waveOutSetVolume(IntPtr.Zero, (Volume));
                }
             if (MissNote.StartsWith("m"))
             {
                if (Song == "we will rock you")
                {
                    // Pauses only the last boo or cheer graph, if either has played yet.
                    if (m_objMediaControl != null)
                        m_objMediaControl.Pause();
                }
                else
                    waveOutSetVolume(IntPtr.Zero, (Mute));
             }
             if (MissNote.StartsWith("e"))
             {
                 Close();
             }
        }

        private void MuteSong()
        {
            waveOutSetVolume(IntPtr.Zero, Mute);
        }

        private void ResumeSong()
        {
            waveOutSetVolume(IntPtr.Zero, Volume);
        }
 
        /// <summary>
        /// Restores the volume saved at load, so a level set by 'm' doesn't outlast the window.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            ResumeSong();
            waveOutSetVolume(IntPtr.Zero, Volume);
        }

        private void ResetBoo_Tick(object sender, EventArgs e)
        {
            boorepeat = false;
        }

        private void ResetCheer_Tick(object sender, EventArgs e)
        {
            cheerrepeat = false;
        }

        /// <summary>
        /// Writes "exit" to Command.txt before closing; no Interval is set for SongLength, so it
        /// uses the Timer default of 100 ms.
        /// </summary>
        private void SongLength_Tick(object sender, EventArgs e)
        {
            SongFinished = true;
            TextWriter sw = new StreamWriter("Command.txt");
            sw.Write("exit");
            sw.Close();
            Close();
        }

        #region Windows Form Designer generated code
  
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// CheckSong (20 ms) and CheckFile (30 ms) run from startup, while ResetBoo and ResetCheer
        /// start disabled until Boo and Cheer switch them on.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.CheckFile = new System.Windows.Forms.Timer(this.components);
            this.CheckSong = new System.Windows.Forms.Timer(this.components);
            this.ResetBoo = new System.Windows.Forms.Timer(this.components);
            this.ResetCheer = new System.Windows.Forms.Timer(this.components);
            this.SongLength = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // CheckFile
            // 
            this.CheckFile.Enabled = true;
            this.CheckFile.Interval = 30;
            this.CheckFile.Tick += new System.EventHandler(this.CheckFile_Tick);
            // 
            // CheckSong
            // 
            this.CheckSong.Enabled = true;
            this.CheckSong.Interval = 20;
            this.CheckSong.Tick += new System.EventHandler(this.CheckSong_Tick);
            // 
            // ResetBoo
            // 
            this.ResetBoo.Interval = 18000;
            this.ResetBoo.Tick += new System.EventHandler(this.ResetBoo_Tick);
            // 
            // ResetCheer
            // 
            this.ResetCheer.Interval = 20000;
            this.ResetCheer.Tick += new System.EventHandler(this.ResetCheer_Tick);
            // 
            // SongLength
            // 
            this.SongLength.Tick += new System.EventHandler(this.SongLength_Tick);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(233, 136);
            this.Name = "Form1";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Form1";
            this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
