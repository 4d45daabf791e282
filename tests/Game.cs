/*
 * Sets up a fresh temporary folder holding the game's text files and four short WAVs, then runs
 * Form1 with Application.Run on its own STA thread and waits until Load fires. Tests then reach
 * the form only through On, which queues each read or file write onto the form's thread with
 * BeginInvoke and notices if that thread ends first. Dispose writes "e" to MissedNote.txt if the
 * form is still running, then waits for the thread to end.
 */
using System;
using System.IO;
using System.Media;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace Sitar_Hero_Sound_Engine.Tests
{
    /// <summary>
    /// Runs Form1 as the program does, with Application.Run, in a fresh game folder; files are
    /// written and Form1 is read on its own thread, between timer ticks.
    /// </summary>
    sealed class Game : IDisposable
    {
        Form1 form;
        readonly Thread thread;
        Exception crash;

        /// <summary>
        /// A null song writes none of the three text files, as before the game has written them.
        /// </summary>
        public Game(string song)
        {
            // The current directory is process-wide, so Form1's relative file names and the ones
            // written here all resolve to this new folder.
            Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            if (song != null)
            {
                File.WriteAllText("Song.txt", song);
                File.WriteAllText("Cheer-Boo.txt", "");
                File.WriteAllText("MissedNote.txt", "");
            }
            // All four WAVs are written whatever the song is, so every sound Form1 can choose has
            // a file to load.
            foreach (string wav in new[] { "boo.wav", "cheer.wav", "my song.wav", "we will rock you.wav" })
                WriteWav(wav);
            var loaded = new ManualResetEventSlim();
            thread = new Thread(() =>
            {
                form = new Form1();
                // Load is hooked before Application.Run starts, so the wait below cannot miss the
                // signal.
                form.Load += (s, e) => loaded.Set();
                try
                {
                    Application.Run(form);
                }
                catch (Exception e)
                {
                    crash = e;
                }
            });
            // Windows Forms needs a single-threaded apartment, as Main's [STAThread] gives the
            // program.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            if (!loaded.Wait(30000))
                throw new TimeoutException("Form1 did not load");
        }

        /// <summary>
        /// Runs read on Form1's thread; fails if Form1 ends first, with the exception that ended it.
        /// </summary>
        public T On<T>(Func<T> read)
        {
            IAsyncResult call = form.BeginInvoke(read);
            // Polls in 10 ms steps; rechecking IsCompleted keeps a call that finished just as the
            // thread ended from being reported as a crash.
            while (!call.IsCompleted)
                if (Ended(10) && !call.IsCompleted)
                    throw new Exception("Form1 has ended", crash);
            return (T)form.EndInvoke(call);
        }

        public void Write(string file, string text)
        {
            // Writing on the form's thread puts each change between timer ticks, never in the
            // middle of one.
            On(() => { File.WriteAllText(file, text); return 0; });
        }

        public string Read(string file)
        {
            return On(() => File.ReadAllText(file));
        }

        public object Field(string name)
        {
            return On(() => typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form));
        }

        /// <summary>
        /// The WAV file that Form1's last filter graph was rendered from.
        /// </summary>
        public string Rendered()
        {
            object graph = Field("m_objFilterGraph");
            // SoundLocation is the name RenderFile was given, such as "boo.wav".
            return ((SoundPlayer)graph.GetType().GetField("player", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(graph)).SoundLocation;
        }

        public bool Ended(int milliseconds)
        {
            return thread.Join(milliseconds);
        }

        public static bool Until(Func<bool> condition)
        {
            // Up to 200 checks 25 ms apart, about 5 s; the condition is checked before the first
            // sleep.
            for (int i = 0; i < 200; i++, Thread.Sleep(25))
                if (condition())
                    return true;
            return false;
        }

        public static uint Level()
        {
            uint level;
            Form1.waveOutGetVolume(IntPtr.Zero, out level);
            return level;
        }

        public void Dispose()
        {
            // Only writes "e" while the thread is alive, then allows it up to 10 s to end.
            if (!Ended(0))
                Write("MissedNote.txt", "e");
            Ended(10000);
        }

        static void WriteWav(string file)
        {
            using (var w = new BinaryWriter(File.Create(file)))
            {
                // A 44-byte header plus 800 data bytes; the RIFF size is 36 + 800 = 836, the file
                // length minus 8. Mono 8-bit PCM at 8000 Hz makes the 800 samples last 0.1 s.
                w.Write(Encoding.ASCII.GetBytes("RIFF"));
                w.Write(36 + 800);
                w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                w.Write(16);
                w.Write((short)1);
                w.Write((short)1);
                w.Write(8000);
                w.Write(8000);
                w.Write((short)1);
                w.Write((short)8);
                w.Write(Encoding.ASCII.GetBytes("data"));
                w.Write(800);
                w.Write(new byte[800]);
            }
        }
    }
}
