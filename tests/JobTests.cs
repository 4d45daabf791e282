using System.Threading;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace Sitar_Hero_Sound_Engine.Tests
{
    public class JobTests
    {
        // On Load it saves the volume and reads Song.txt; both timers poll until "e" closes it.
        [Fact]
        public void StartsSavesTheVolumeAndPollsUntilExit()
        {
            uint saved = Game.Level();
            using (var game = new Game(""))
            {
                Assert.Equal(saved, (uint)game.Field("Volume"));
                Assert.Equal("", game.Field("Song"));
                Assert.True(((Timer)game.Field("CheckFile")).Enabled);
                Assert.True(((Timer)game.Field("CheckSong")).Enabled);
                game.Write("MissedNote.txt", "e");
                Assert.True(game.Ended(10000));
            }
        }

        // Before the game has written any text file the helper keeps polling, then plays and boos.
        [Fact]
        public void WaitsForTheGameToWriteItsFiles()
        {
            using (var game = new Game(null))
            {
                Thread.Sleep(200);
                Assert.True(((Timer)game.Field("CheckSong")).Enabled);
                game.Write("Song.txt", "my song");
                Assert.True(Game.Until(() => !((Timer)game.Field("CheckSong")).Enabled));
                game.Write("Cheer-Boo.txt", "b");
                Assert.True(Game.Until(() => game.Read("Cheer-Boo.txt") == ""));
            }
        }

        // " " means no song yet and CheckSong keeps polling; a name plays once and stops it.
        [Fact]
        public void PlaysTheSongOnceItIsNamed()
        {
            using (var game = new Game(" "))
            {
                Thread.Sleep(200);
                Assert.True(((Timer)game.Field("CheckSong")).Enabled);
                game.Write("Song.txt", "my song");
                Assert.True(Game.Until(() => !((Timer)game.Field("CheckSong")).Enabled));
                Assert.Equal("my song", game.Field("Song"));
            }
        }

        // "b" plays boo.wav and empties Cheer-Boo.txt; another "b" inside 18 s plays nothing.
        [Fact]
        public void BooPlaysOnceAndEmptiesCheerBoo()
        {
            using (var game = new Game(""))
            {
                game.Write("Cheer-Boo.txt", "b");
                Assert.True(Game.Until(() => game.Read("Cheer-Boo.txt") == ""));
                Assert.Equal("boo.wav", game.Rendered());
                object graph = game.Field("m_objFilterGraph");
                game.Write("Cheer-Boo.txt", "b");
                Thread.Sleep(300);
                Assert.Equal("b", game.Read("Cheer-Boo.txt"));
                Assert.Same(graph, game.Field("m_objFilterGraph"));
            }
        }

        // "c" plays cheer.wav, and plays it again only once ResetCheer has ticked.
        [Fact]
        public void CheerPlaysAgainOnlyAfterResetCheer()
        {
            using (var game = new Game(""))
            {
                game.Write("Cheer-Boo.txt", "c");
                Assert.True(Game.Until(() => game.Field("m_objFilterGraph") != null));
                Assert.Equal("cheer.wav", game.Rendered());
                object graph = game.Field("m_objFilterGraph");
                Thread.Sleep(300);
                Assert.Same(graph, game.Field("m_objFilterGraph"));
                var resetCheer = (Timer)game.Field("ResetCheer");
                game.On(() => resetCheer.Interval = 50);
                Assert.True(Game.Until(() => game.Field("m_objFilterGraph") != graph));
            }
        }

        // "m" sets the muted level, (saved / 10) * 2.
        [Fact]
        public void MissedNoteMutesTheVolume()
        {
            uint saved = Game.Level();
            using (var game = new Game("my song"))
            {
                game.Write("MissedNote.txt", "m");
                Assert.True(Game.Until(() => Game.Level() == saved / 10 * 2));
            }
        }

        // "m" during "we will rock you": the last boo is paused, if one has played, and the volume
        // stays as it is.
        [Fact]
        public void MissedNoteInWeWillRockYouPausesTheBooInstead()
        {
            uint saved = Game.Level();
            using (var game = new Game("we will rock you"))
            {
                game.Write("MissedNote.txt", "m");
                Thread.Sleep(300);
                game.Write("Cheer-Boo.txt", "b");
                Assert.True(Game.Until(() => game.Read("Cheer-Boo.txt") == ""));
                Thread.Sleep(300);
                Assert.Equal(saved, Game.Level());
                Assert.False(game.Ended(0));
            }
        }

        // "h" after "m" sets the saved level back.
        [Fact]
        public void HitRestoresTheSavedVolume()
        {
            uint saved = Game.Level();
            using (var game = new Game("my song"))
            {
                game.Write("MissedNote.txt", "m");
                Assert.True(Game.Until(() => Game.Level() != saved));
                game.Write("MissedNote.txt", "h");
                Assert.True(Game.Until(() => Game.Level() == saved));
            }
        }

        // "e" closes the form, FormClosing sets the saved level back and Application.Run returns.
        [Fact]
        public void ExitClosesAndRestoresTheSavedVolume()
        {
            uint saved = Game.Level();
            using (var game = new Game("my song"))
            {
                game.Write("MissedNote.txt", "m");
                Assert.True(Game.Until(() => Game.Level() != saved));
                game.Write("MissedNote.txt", "e");
                Assert.True(game.Ended(10000));
                Assert.Equal(saved, Game.Level());
            }
        }
    }
}
