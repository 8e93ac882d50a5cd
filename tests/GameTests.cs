/*
 * Drives the game without Events.Run: Tick advances a shared clock by 40 ms and hands the same
 * TickEventArgs to Game.OnTick and then EntityManager.OnTick, while the other helpers call Game's
 * input handlers directly. Game and the EntityManager come from GetReference and persist between
 * tests, so every test starts through StartIntro, which changes the state and clears the entities.
 * Entities are found by TypeName with Live, and game.log is counted to see what was written.
 * RunsOn is the only path through the real Events loop, and it quits that loop after 25 ticks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using Abduction.Entities;
using Abduction.GameStates;
using SdlDotNet;
using Xunit;

namespace Abduction.Tests
{
	/// <summary>
	/// The game as the program joins it: Game's states and handlers, time passed through
	/// Game.OnTick and EntityManager.OnTick at 40 ms a tick. Run from bin/ with SDL's dummy drivers.
	/// </summary>
	public class GameTests
	{
		/// <summary>
		/// Only grows, across all tests: a fresh StartPlay leaves it at 1080, after one tick in
		/// StartIntro and one in StartPlay.
		/// </summary>
		static int now = 1000;

		/// <summary>
		/// The intro, over an empty field.
		/// </summary>
		static Game StartIntro()
		{
			Game game = Game.GetReference();
			game.ChangeState(new IntroState());
			// Earlier tests leave entities behind; the Tick that follows lets the clear take
			// effect, since the list only changes at a tick.
			EntityManager.GetReference().ClearEntities();
			Tick();
			return game;
		}

		static Game StartPlay()
		{
			Game game = StartIntro();
			game.ChangeState(new PlayState());
			Tick();
			return game;
		}

		/// <summary>
		/// Tick(3) moves now by 120; Game goes first in each tick, so a state change it makes is
		/// seen by the entities on that same tick.
		/// </summary>
		static void Tick(int times = 1)
		{
			for (int i = 0; i < times; i++)
			{
				now += 40;
				TickEventArgs e = new TickEventArgs(now, 40);
				Game.GetReference().OnTick(null, e);
				EntityManager.GetReference().OnTick(null, e);
			}
		}

		/// <summary>
		/// With no typeName every entity is returned in the manager's order, which the z-order test
		/// compares whole.
		/// </summary>
		static List<IEntity> Live(string typeName = null)
		{
			List<IEntity> found = new List<IEntity>();
			LinkedList<IEntity>.Enumerator each = EntityManager.GetReference().GetEnumerator();
			while (each.MoveNext())
			{
				if (typeName == null || each.Current.TypeName == typeName)
				{
					found.Add(each.Current);
				}
			}
			return found;
		}

		/// <summary>
		/// Moves the aliens and tanks, all but keep, to the bottom left corner, out of the way.
		/// </summary>
		static void ClearTheWay(params IEntity[] keep)
		{
			// Movers are not removed, only parked at one spot, so their counts stay the same.
			foreach (IEntity each in Live("Alien").Concat(Live("Tank")).Except(keep))
			{
				each.Location = new Point(40, 560);
			}
		}

		static Player Craft()
		{
			return ((PlayState)Game.GetReference().GetCurrentState()).PlayerEntity;
		}

		static void Press(Key key)
		{
			Game.GetReference().OnKeyboardDown(null, new KeyboardEventArgs(key));
		}

		static int LogCount(string text)
		{
			// FileShare.ReadWrite lets the log be opened while the logger still has it open for
			// writing.
			using (StreamReader log = new StreamReader(new FileStream("game.log", FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
			{
				return log.ReadToEnd().Split('\n').Count(line => line.Contains(text));
			}
		}

		/// <summary>
		/// Runs run; true when Events.Run went on for a second and had to be quit from here.
		/// </summary>
		static bool RunsOn(Action run)
		{
			int ticks = 0;
			// 25 ticks of 40 ms is about one second; the handler is removed afterwards so it
			// counts no later run.
			TickEventHandler guard = (sender, e) => { if (++ticks == 25) Events.QuitApplication(); };
			Events.Tick += guard;
			run();
			Events.Tick -= guard;
			return ticks >= 25;
		}

		[Fact]
		public void PlayStartsWithTheCraftTenAliensTwoTanksAndTheHud()
		{
			StartPlay();
			Tick(3);

			Assert.Single(Live("Player"));
			Assert.Equal(10, Live("Alien").Count);
			Assert.Equal(2, Live("Tank").Count);
			Assert.Single(Live("InfoBox"));
		}

		[Fact]
		public void IntroLeadsToPlayOnQ()
		{
			Game game = StartIntro();
			Press(Key.Q);
			Assert.IsType<IntroState>(game.GetCurrentState());

			Tick();
			Assert.IsType<PlayState>(game.GetCurrentState());
		}

		[Fact]
		public void CraftMovesWhileAKeyIsHeldAndStaysInBounds()
		{
			Game game = StartPlay();
			ClearTheWay();
			Player craft = Craft();

			Press(Key.W);
			Tick(2);
			Assert.Equal(new Point(406, 291), craft.Location);

			game.OnKeyboardUp(null, new KeyboardEventArgs(Key.W));
			Tick();
			Assert.Equal(new Point(406, 291), craft.Location);

			Press(Key.A);
			Press(Key.UpArrow);
			// Eighty ticks is more than the trip needs, so ending at (28, 28) shows the craft
			// stops at the field's edge.
			Tick(80);
			Assert.Equal(new Point(28, 28), craft.Location);
		}

		[Fact]
		public void LaserFiresTowardThePointerAtMostEvery100msWhileHeldAndDestroysATank()
		{
			Game game = StartPlay();
			ClearTheWay();

			game.OnMouseButtonDown(null, new MouseButtonEventArgs(MouseButton.PrimaryButton, 406, 100));
			// The button is held for 280 ms; three beams allow at most one per 100 ms, and none
			// come after release.
			Tick(7);
			game.OnMouseButtonUp(null, new MouseButtonEventArgs(MouseButton.PrimaryButton, 406, 100));
			Tick(3);
			List<IEntity> lasers = Live("LaserBeam");
			Assert.Equal(3, lasers.Count);
			// The pointer is straight above the craft at x 406, so every beam stays on that column
			// and moves up.
			Assert.All(lasers, laser => Assert.True(laser.Location.X == 406 && laser.Location.Y < 301));

			Tank tank = (Tank)Live("Tank")[0];
			tank.Location = new Point(406, 150);
			Tick(6);
			Assert.DoesNotContain(tank, Live("Tank"));
			Assert.NotEmpty(Live("Explosion"));
		}

		[Fact]
		public void LaserThatMeetsATankBeamRemovesBoth()
		{
			Game game = StartPlay();
			ClearTheWay();
			Tick();
			IEntity beam = Live("AlienBeam")[0];

			game.OnMouseButtonDown(null, new MouseButtonEventArgs(MouseButton.PrimaryButton, 406, 100));
			Tick();
			game.OnMouseButtonUp(null, new MouseButtonEventArgs(MouseButton.PrimaryButton, 406, 100));
			Tick(5);
			IEntity laser = Live("LaserBeam").Single();
			// Puts the tank beam 15 pixels above the laser and 4 to the right, close enough to
			// meet on the next tick.
			beam.Location = new Point(410, laser.Location.Y - 15);
			Tick();

			Assert.DoesNotContain(laser, Live());
			Assert.DoesNotContain(beam, Live());
		}

		[Fact]
		public void TractorBeamCapturesAnAlienSomeWayOffAndEveryFifthCaptureAddsATank()
		{
			Game game = StartPlay();
			Player craft = Craft();
			Alien alien = (Alien)Live("Alien")[0];
			alien.AllowMovement = false;
			alien.Location = new Point(craft.Location.X + 60, craft.Location.Y);
			ClearTheWay(alien);
			// Set to 4 so that this capture is the fifth; the tank count rising from 2 to 3 shows
			// the bonus, and ten aliens remain.
			craft.Score = 4;

			game.OnMouseButtonDown(null, new MouseButtonEventArgs(MouseButton.SecondaryButton, alien.Location.X, alien.Location.Y));
			Tick(20);

			Assert.Equal(5, craft.Score);
			Assert.DoesNotContain(alien, Live("Alien"));
			Assert.Equal(10, Live("Alien").Count);
			Assert.Equal(3, Live("Tank").Count);
		}

		[Fact]
		public void AliensWanderInDiagonalStepsInsideTheField()
		{
			StartPlay();
			ClearTheWay();
			List<IEntity> aliens = Live("Alien");
			// These corners are also the bounds that InRange checks below.
			Point[] corners = { new Point(14, 91), new Point(784, 91), new Point(14, 587), new Point(784, 587) };
			int steps = 0;

			// From each corner, two of the four diagonals lead out of the field.
			for (int round = 0; round < 20; round++)
			{
				for (int i = 0; i < aliens.Count; i++)
				{
					aliens[i].Location = corners[i % 4];
				}
				for (int tick = 0; tick < 7; tick++)
				{
					Point[] before = aliens.Select(alien => alien.Location).ToArray();
					Tick();
					for (int i = 0; i < aliens.Count; i++)
					{
						Size step = new Size(aliens[i].Location.X - before[i].X, aliens[i].Location.Y - before[i].Y);
						Assert.True(step.IsEmpty || (Math.Abs(step.Width) == 2 && Math.Abs(step.Height) == 1), "step " + step);
						Assert.InRange(aliens[i].Location.X, 14, 784);
						Assert.InRange(aliens[i].Location.Y, 91, 587);
						steps += step.IsEmpty ? 0 : 1;
					}
				}
			}
			// Twenty rounds of seven ticks for ten aliens give 1400 checks, and more than 100 must
			// be real moves.
			Assert.True(steps > 100);
		}

		[Fact]
		public void TankFiresBurstsOfThreeBeamsThenReloads()
		{
			StartPlay();
			ClearTheWay();

			Tick(3);
			// Two tanks with three beams each after three ticks; twenty quiet ticks of reload
			// follow, then each tank fires again.
			Assert.Equal(6, Live("AlienBeam").Count);
			Tick(20);
			Assert.Equal(6, Live("AlienBeam").Count);
			Tick();
			Assert.Equal(8, Live("AlienBeam").Count);
		}

		[Fact]
		public void TankBeamCostsTheCraftFiveHealthAndItsEndLeadsToTheEndScreen()
		{
			Game game = StartPlay();
			Player craft = Craft();
			Tank tank = (Tank)Live("Tank")[0];
			ClearTheWay(tank);
			// The tank sits on the craft, so its beam hits at once: 100 becomes 95.
			tank.Location = craft.Location;

			Tick(2);
			Assert.Equal(95, craft.Health);
			Assert.NotEmpty(Live("Explosion"));

			Press(Key.X);
			Tick();
			Assert.IsType<EndgameState>(game.GetCurrentState());
		}

		[Fact]
		public void EscapeOrQEndsTheRunAndGameRunThenStopsEveryState()
		{
			Game game = StartPlay();
			game.ChangeState(new EndgameState());
			Press(Key.Q);
			// Q in the end screen quits before the loop passes 25 ticks.
			Assert.False(RunsOn(Events.Run));

			game.ChangeState(new IntroState());
			game.PushState(new PlayState());
			// Taken before Escape so that only the stops made by Run are counted.
			int stops = LogCount("State.Stop");
			Press(Key.Escape);
			bool runsOn = RunsOn(game.Run);
			// Run takes the bottom marker too, as the program ends then; the other tests need a
			// new Game.
			typeof(Game).GetField("self", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

			Assert.False(runsOn);
			// Run changes play for a new intro, then stops that and the intro beneath.
			Assert.Equal(stops + 3, LogCount("State.Stop"));
		}

		[Fact]
		public void EntityManagerKeepsZOrderRefusesTwinsAndChangesTheListOnlyAtATick()
		{
			StartIntro();
			EntityManager manager = EntityManager.GetReference();
			Player craft = new Player();
			Alien first = new Alien { AllowMovement = false };
			Tick();
			Alien second = new Alien { AllowMovement = false };
			Tick();
			// Entities join the list when built, at the next tick, newest first.
			Assert.Equal(new IEntity[] { second, first, craft }, Live());

			// Adding a twin is refused, and the removal waits for the tick.
			manager.AddEntity(first);
			manager.RemoveEntity(first);
			Assert.Contains(first, Live());
			Tick();
			Assert.Equal(new IEntity[] { second, craft }, Live());

			// An alien still pending when the clear comes is not added afterwards.
			new Alien();
			manager.ClearEntities();
			Tick(2);
			Assert.Empty(Live());
		}

		[Fact]
		public void LoggerWritesOnlyMessagesAtOrBelowItsLevel()
		{
			Logger log = Logger.GetReference();
			// A fresh mark keeps lines from earlier runs in the shared log out of the counts.
			string mark = Guid.NewGuid().ToString();
			log.MaxLevel = Logger.Level.WARNING;
			log.Write(Logger.Level.WARNING, "kept " + mark);
			log.Write(Logger.Level.WARNING, "kept {0}", mark);
			log.Write(Logger.Level.DEBUG, "dropped " + mark);
			log.Write(Logger.Level.DEBUG, "dropped {0}", mark);
			// Put back to INFO so that later tests log as before.
			log.MaxLevel = Logger.Level.INFO;

			Assert.Equal(2, LogCount("kept " + mark));
			Assert.Equal(0, LogCount("dropped " + mark));
		}
	}
}
