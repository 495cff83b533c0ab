/*
 * Tests the bubble game at two levels. The first region plays the real game through GameDriver
 * scripts from sign-in to the launcher, edits the running board between yields, and waits on
 * LocalBubbleGameplayScreen.levelReturnValue to see levels complete, fail, end the game and
 * restart. The second region builds GameBoard, BubbleSprite and MovingSprites directly from tiny
 * level files written to temp files, and checks grouping, falling, collision, the dead line and
 * shot colours in isolation. In a level file each line is a row of the board, a digit is a bubble
 * kind, a dot is an empty cell and a blank line ends a layout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DalvaVo;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;
using LevelReturnValue = DalvaVo.LocalBubbleGameplayScreen.LevelReturnValue;

namespace DalvaVo.Tests
{
    public class BubbleGameTests
    {
        /// <summary>
        /// xunit makes a new instance for each test, so the working directory is set before every
        /// one.
        /// </summary>
        public BubbleGameTests()
        {
            // BubbleRules looks for the level files from the working directory.
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
        }

        #region The game as it runs

        /// <summary>
        /// Signs in, picks Normal Game (0) or Practice Mode (1) and waits until the launcher
        /// can fire.
        /// </summary>
        static IEnumerable<Func<bool>> ToPlay(GameDriver d, int entry)
        {
            foreach (Func<bool> step in d.ToSignedInMainMenu()) yield return step;
            foreach (Func<bool> step in d.Select(entry)) yield return step;
            yield return d.Until<LocalBubbleGameplayScreen>();
            // Keys pressed before both hold would be lost, so scripts only act once play has begun
            // and input is allowed.
            yield return () => LocalBubbleGameplayScreen.levelReturnValue == LevelReturnValue.PlayCommenced && BubbleRules.GameplayInputAllowed;
        }

        static LocalBubbleGameplayScreen Game(GameDriver d)
        {
            // Last rather than Top, since the pause menu can sit above the gameplay screen.
            return (LocalBubbleGameplayScreen)d.Screens.Last(s => s is LocalBubbleGameplayScreen);
        }

        [Fact]
        public void NormalGameShowsTheFirstLayoutAndResumeGoesBackToIt()
        {
            GameDriver.Play(NormalGameAndResume);
        }

        static IEnumerable<Func<bool>> NormalGameAndResume(GameDriver d)
        {
            foreach (Func<bool> step in ToPlay(d, 0)) yield return step;
            // A normal game counts lives down and starts on layout 1.
            Assert.True(BubbleRules.livesDecrementOn);
            Assert.Equal(1, BubbleRules.currentLayout);
            Assert.NotEmpty(Game(d).GB.CountBoardBubbles());

            // Escape opens the pause menu, whose first entry, chosen by Enter, resumes play.
            yield return d.Press(Keys.Escape);
            yield return d.Until<BubblePauseMenuScreen>();
            yield return d.Press(Keys.Enter);
            yield return d.Until<LocalBubbleGameplayScreen>();
            Assert.False(LocalBubbleGameplayScreen.PauseMenuActive);
        }

        [Fact]
        public void QuitGameInThePauseMenuGoesBackToTheMainMenu()
        {
            GameDriver.Play(QuitGame);
        }

        static IEnumerable<Func<bool>> QuitGame(GameDriver d)
        {
            foreach (Func<bool> step in ToPlay(d, 0)) yield return step;
            // P opens the same pause menu; its entry 1 quits.
            yield return d.Press(Keys.P);
            yield return d.Until<BubblePauseMenuScreen>();
            foreach (Func<bool> step in d.Select(1)) yield return step;
            yield return d.Until<BubbleMainMenuScreen>();
            Assert.DoesNotContain(d.Screens, s => s is LocalBubbleGameplayScreen);
        }

        [Fact]
        public void AShotThatClearsTheBoardPopsItsGroupDropsWhatHungFromItAndGoesOnToTheNextLayout()
        {
            GameDriver.Play(ClearTheBoard);
        }

        static IEnumerable<Func<bool>> ClearTheBoard(GameDriver d)
        {
            foreach (Func<bool> step in ToPlay(d, 0)) yield return step;
            // Two bubbles of the shot's colour above the launcher, and one of another colour
            // hanging from them, away from the shot's path.
            GameBoard board = Game(d).GB;
            // GameDriver.Field searches base classes too, so this finds the field wherever the
            // screen's class hierarchy declares it.
            BubbleKind kind = (BubbleKind)GameDriver.Field(Game(d), "currentKind");
            // Any colour other than the shot's will do; this picks one whichever colour was drawn.
            BubbleKind other = kind == BubbleKind.Red ? BubbleKind.Blue : BubbleKind.Red;
            foreach (Bubble b in board.CountBoardBubbles())
                board.Board[b.GridX][b.GridY] = null;
            board.Board[3][0] = new Bubble(3, 0, kind);
            board.Board[4][0] = new Bubble(4, 0, kind);
            // Row 1 is shifted right, so cell 2 of row 1 touches cells 2 and 3 of row 0 and hangs
            // only from the bubble at 3,0.
            board.Board[2][1] = new Bubble(2, 1, other);

            // The shot joins the two bubbles of its colour: three pop, which removes the only
            // bubble the odd one hangs from, so it drops and the board is clear.
            yield return d.Press(Keys.Space);
            yield return () => LocalBubbleGameplayScreen.levelReturnValue == LevelReturnValue.LevelCompleted;
            // 10 a popped bubble, and 10 x 2^1 for the one dropped.
            Assert.Equal(3 * 10 + 20, BubbleRules.playerScore[0]);

            // Enter moves past the completed level; the 50 points of that level carry into the
            // total.
            yield return d.Press(Keys.Enter);
            yield return () => LocalBubbleGameplayScreen.levelReturnValue == LevelReturnValue.PlayCommenced;
            Assert.Equal(2, BubbleRules.currentLayout);
            Assert.Equal(50, BubbleRules.playerTotalScore[0]);
            Assert.NotEmpty(Game(d).GB.CountBoardBubbles());
        }

        [Fact]
        public void InPracticeTheDeadLineFailsTheLevelWhichIsTriedAgainWithoutLosingALife()
        {
            GameDriver.Play(PracticeDeadLine);
        }

        static IEnumerable<Func<bool>> PracticeDeadLine(GameDriver d)
        {
            foreach (Func<bool> step in ToPlay(d, 1)) yield return step;
            Assert.False(BubbleRules.livesDecrementOn);
            int lives = BubbleRules.playerLives[0];
            // Row 9 is one row lower than the lowest row that stays clear of the dead line, so
            // this bubble reaches it at once.
            Game(d).GB.Board[4][9] = new Bubble(4, 9, BubbleKind.Red);
            yield return () => LocalBubbleGameplayScreen.levelReturnValue == LevelReturnValue.DeadLineReached;
            // Practice mode does not count lives down, so the failed level costs none.
            Assert.Equal(lives, BubbleRules.playerLives[0]);

            yield return d.Press(Keys.Enter);
            yield return () => LocalBubbleGameplayScreen.levelReturnValue == LevelReturnValue.PlayCommenced;
            // The same layout is loaded again, which takes away the bubble put on the dead line.
            Assert.Equal(1, BubbleRules.currentLayout);
            Assert.False(Game(d).GB.CheckDeadLineReached());
        }

        [Fact]
        public void InANormalGameTheDeadLineTakesTheLastLifeAndYLeavesTheGameOver()
        {
            GameDriver.Play(NormalGameOver);
        }

        static IEnumerable<Func<bool>> NormalGameOver(GameDriver d)
        {
            foreach (Func<bool> step in ToPlay(d, 0)) yield return step;
            // With one life left, reaching the dead line ends the game instead of retrying the
            // level.
            BubbleRules.playerLives[0] = 1;
            Game(d).GB.Board[4][9] = new Bubble(4, 9, BubbleKind.Red);
            yield return () => LocalBubbleGameplayScreen.levelReturnValue == LevelReturnValue.GameOver;
            Assert.Equal(0, BubbleRules.playerLives[0]);

            yield return d.Press(Keys.Y);
            yield return d.Until<BubbleMainMenuScreen>();
        }

        [Fact]
        public void TheLauncherFiresByItselfWhenItsTimerRunsOut()
        {
            GameDriver.Play(AutoFire);
        }

        static IEnumerable<Func<bool>> AutoFire(GameDriver d)
        {
            foreach (Func<bool> step in ToPlay(d, 1)) yield return step;
            // No key is pressed in this script: the shot counter only rises because the launcher's
            // timer fired it, which must happen within GameDriver's frame limit.
            yield return () => (int)GameDriver.Field(Game(d), "FiredBubbles") == 1;
        }

        #endregion

        #region The board's rules

        /// <summary>
        /// A board holding layout 0 of a level file made of these rows.
        /// </summary>
        static GameBoard Load(params string[] rows)
        {
            // LoadLevel takes a path, so the rows are written to a temp file that is deleted once
            // the board has read it.
            string file = Path.GetTempFileName();
            File.WriteAllLines(file, rows);
            GameBoard board = new GameBoard(LocalBubbleGameplayScreen.GameRectangle);
            Assert.True(board.LoadLevel(file, 0));
            File.Delete(file);
            return board;
        }

        static string[] Cells(IEnumerable<Bubble> bubbles)
        {
            // Sorted cell names make the checks independent of the order the board returns bubbles
            // in.
            return bubbles.Select(b => b.GridX + "," + b.GridY).OrderBy(s => s).ToArray();
        }

        /// <summary>
        /// A sprite resting in the cell of that bubble.
        /// </summary>
        static BubbleSprite SpriteAt(Bubble bubble)
        {
            // Zero speed, so the sprite stands still where the bubble is drawn.
            return new BubbleSprite(bubble.BubbleRectangle.X, bubble.BubbleRectangle.Y, 0, 0, bubble.Kind);
        }

        [Fact]
        public void TheGroupIsTheShotWithTheBubblesOfItsColourJoinedToItInHexagonalRows()
        {
            // Row 1 is shifted right: its cell 1 touches cells 1 and 2 of row 0, not cell 0.
            GameBoard board = Load("6266", ".6");
            // From 1,1 the group reaches 2,0 and through it 3,0; 0,0 has the shot's colour too but
            // is cut off by the different bubble at 1,0. The result includes the cell the sprite
            // stands in.
            List<Bubble> group = board.GetSameKindNeighbors(SpriteAt(board.Board[1][1]));
            Assert.Equal(new[] { "1,1", "2,0", "3,0" }, Cells(group));
        }

        [Fact]
        public void BubblesThatNoLongerHangFromTheTopRowFall()
        {
            GameBoard board = Load("2", "6", ".3", ".....8");
            // At first only 5,3 touches nothing above it; 1,2 hangs through 0,1, so once 0,1 is
            // removed it falls as well.
            Assert.Equal(new[] { "5,3" }, Cells(board.GetFallingBubbles()));

            board.Board[0][1] = null;
            Assert.Equal(new[] { "1,2", "5,3" }, Cells(board.GetFallingBubbles()));
        }

        [Fact]
        public void AShotStopsBesideTheBubbleItHitsAndStepsBackAlongItsPathAcrossTheWall()
        {
            // Fired left of straight up, it bounces off the left wall and hits the top row.
            GameBoard board = Load("222222222");
            BubbleSprite shot = new BubbleSprite(60, BubbleKind.Blue);
            Rectangle start = shot.BubbleRectangle;
            int steps = 0, left = start.X;
            // The cap of 100 steps ends the loop if the shot never collides.
            while (!board.CheckSpriteCollision(shot) && steps < 100)
            {
                shot.Move();
                steps++;
                left = Math.Min(left, shot.BubbleRectangle.X);
            }
            // The shot's leftmost position lies within 8 pixels of the board's left edge, and it
            // later moves right again, which shows it bounced off the wall.
            Assert.InRange(left, (int)GameBoard.X_POS_OFFSET, (int)GameBoard.X_POS_OFFSET + 8);
            Assert.True(shot.BubbleRectangle.X > left);
            // It stops in row 1, beside the top row it hit.
            Assert.Equal(1, shot.PositionOnGrid.Y);

            // Move(true) runs a step backwards; undoing every step, bounce included, must bring
            // the shot back to exactly where it started.
            for (int i = 0; i < steps; i++)
                shot.Move(true);
            Assert.Equal(start, shot.BubbleRectangle);
        }

        [Fact]
        public void TheDeadLineIsReachedWhenTheBoardIsPushedDownOnto()
        {
            // The only bubble is in the ninth row, row 8, which stays clear of the dead line.
            GameBoard board = Load(".", ".", ".", ".", ".", ".", ".", ".", "....2");
            Assert.False(board.CheckDeadLineReached());

            // The offset is static and moves every board down one grid shift, as pushing the board
            // down does; that puts row 8 on the dead line.
            GameBoard.Y_POS_OFFSET += BubbleRules.GridShiftDist;
            Assert.True(board.CheckDeadLineReached());
        }

        [Fact]
        public void ALevelFileGivesTheLayoutAskedForAndSaysWhenThereIsNone()
        {
            string file = Path.GetTempFileName();
            // The blank line ends layout 0, so layout 1 is the single row "4", one Magenta bubble
            // at 0,0, and there is no layout 2.
            File.WriteAllLines(file, new[] { "12", ".3", "", "4" });
            GameBoard board = new GameBoard(LocalBubbleGameplayScreen.GameRectangle);
            Assert.True(board.LoadLevel(file, 1));
            Assert.Equal(new[] { "0,0" }, Cells(board.CountBoardBubbles()));
            Assert.Equal(BubbleKind.Magenta, board.Board[0][0].Kind);
            Assert.False(new GameBoard(LocalBubbleGameplayScreen.GameRectangle).LoadLevel(file, 2));
            File.Delete(file);
        }

        [Fact]
        public void TheShippedLevelFileHoldsFiftyLayoutsThatHangAboveTheDeadLine()
        {
            // Single also asserts that the game lists exactly one level file.
            string file = BubbleRules.LevelPaths.Single();
            for (int n = 0; n < 50; n++)
            {
                GameBoard board = new GameBoard(LocalBubbleGameplayScreen.GameRectangle);
                Assert.True(board.LoadLevel(file, n));
                Assert.NotEmpty(board.CountBoardBubbles());
                Assert.Empty(board.GetFallingBubbles());
                Assert.False(board.CheckDeadLineReached());
            }
            // Layouts are numbered from 0, so asking for layout 50 must fail.
            Assert.False(new GameBoard(LocalBubbleGameplayScreen.GameRectangle).LoadLevel(file, 50));
        }

        [Fact]
        public void TheNextShotTakesAColourLeftOnTheBoard()
        {
            // The board holds two kinds; a hundred draws are expected to give both of them and no
            // other kind.
            GameBoard board = Load("26");
            HashSet<BubbleKind> kinds = new HashSet<BubbleKind>();
            for (int i = 0; i < 100; i++)
                kinds.Add(board.GetBubbleKind());
            Assert.Equal(new[] { BubbleKind.Blue, BubbleKind.Red }, kinds.OrderBy(k => k));
        }

        [Fact]
        public void AFallingBubbleIsThrownUpThenDroppedOnceItHasFallenOutOfTheScreen()
        {
            MovingSprites sprites = new MovingSprites(LocalBubbleGameplayScreen.GameRectangle);
            // Placed at 600,300 and moving up at 20 per step, it must first rise and then fall.
            sprites.AddMovingSprite(new BubbleSprite(600, 300, 0, -20, BubbleKind.Red));
            int top = 300, last = 300, moves = 0;
            // The cap of 100 moves ends the loop if the sprite is never removed.
            while (sprites.Sprites.Count > 0 && moves++ < 100)
            {
                last = sprites.Sprites[0].BubbleRectangle.Y;
                top = Math.Min(top, last);
                sprites.MoveSprites();
            }
            Assert.True(top < 300);
            Assert.Empty(sprites.Sprites);
            Assert.True(last > 720 - BubbleRules.BubbleDrawWidth);
        }

        #endregion
    }
}
