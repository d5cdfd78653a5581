/*
 * Plays championship and duel matches through Session to check how a match starts, how paddles
 * follow mouse and touch input, goals, puck physics, the seventh-goal win, the computer player and
 * the paddle blocker. Championship and Duel open their mode from the main menu and wait 6.5 s,
 * past the intro and countdown. Input commands give screen pixels that the game maps to world
 * positions, which At reads back from transforms. Show lists texts, buttons and physics bodies
 * with their x and y, and assertions search that text or inspect components fetched with
 * Session.Get.
 */
using UnityEngine;
using Xunit;

namespace AirHockey.Tests
{
    public class MatchTests
    {
        static Vector3 At(string path) { return Session.Find(path).transform.position; }

        static Session Championship()
        {
            Session session = new Session();
            session.Do("click Canvas/Championship", "wait 1", "click Canvas/Menu/Play", "wait 6.5");
            return session;
        }

        static Session Duel()
        {
            Session session = new Session();
            session.Do("click Canvas/Duel", "wait 1", "click Canvas/Menu/Play", "wait 6.5");
            return session;
        }

        [Fact]
        public void ChampionshipMatchShowsThemeIntroAndCountdownThenThePlayers()
        {
            using Session session = new Session();
            // 0.5 s after Play the intro speech is up and no physics body has been listed yet.
            string intro = session.Do("click Canvas/Championship", "wait 1", "click Canvas/Menu/Play", "wait 0.5", "show");
            Assert.Contains("text UI/GamePanel/Intro/Speech \"I'm Miserable Marv can't be bothered", intro);
            Assert.DoesNotContain("body", intro);
            // Score and countdown texts are already tinted (0.1, 0, 0.1) during the intro.
            Assert.Equal(new Color(0.1f, 0.0f, 0.1f), Session.Get<Renderer>("Scores/P1Score").material.color);
            Assert.Equal(new Color(0.1f, 0.0f, 0.1f), Session.Get<Renderer>("Texts/Countdown").material.color);
            // A championship match turns the screen to landscape and uses SPCamera; a duel, below,
            // uses portrait and TPCamera.
            Assert.Equal(ScreenOrientation.LandscapeRight, Screen.orientation);
            Assert.Equal(Session.Get<Camera>("Cameras/SPCamera"), Camera.main);

            // With the 0.5 s above, the countdown shows 3 at 1.1 s after Play and steps each
            // second to PLAY at 4.1 s; the bodies are in place by 5.1 s.
            session.Do("wait 0.6");
            foreach (string count in new[] { "3", "2", "1", "PLAY" })
            {
                Assert.Contains("text Texts/Countdown \"" + count + "\"", session.Show());
                session.Do("wait 1");
            }
            string play = session.Show();
            Assert.Contains("body puc(Clone)", play);
            // Player one's paddle starts at (0, -4); in a duel, player two's starts at (0, 4).
            Assert.Contains("body P1_batton(Clone) 0.00 -4.00", play);
            Assert.Contains("body AIMiserableMarv(Clone)", play);
            Assert.Contains("button UI/GamePanel/Pause", play);
            Assert.DoesNotContain("Intro/Speech", play);
            // The computer's paddle carries the AI component and the player-two tag.
            Assert.NotNull(Session.Get<AIHockeyPlayer>("AIMiserableMarv(Clone)"));
            Assert.Equal("batton_p2", Session.Find("AIMiserableMarv(Clone)").tag);
        }

        [Fact]
        public void DuelIsPortraitWithPlayerTwosOwnPaddle()
        {
            using Session session = Duel();
            Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
            Assert.Equal(Session.Get<Camera>("Cameras/TPCamera"), Camera.main);
            string play = session.Show();
            Assert.Contains("body P2_batton(Clone) 0.00 4.00", play);
            Assert.DoesNotContain("Intro/Speech", play);
            Assert.Null(Session.Get<AIHockeyPlayer>("P2_batton(Clone)"));
        }

        [Fact]
        public void MouseDragsPlayerOnesPaddleWithinItsHalfAndTouchCannotTakeTheComputers()
        {
            using Session session = Championship();
            // A pointer x of 600 px maps to about x = 2 in the world, and 50 px, below, to the far
            // left, between -3.01 and -1.9.
            session.Do("down 400 400", "move 600 500", "wait 0.5");
            Assert.InRange(At("P1_batton(Clone)").x, 1.8f, 2.2f);
            // A pointer high in the other half, at 1500 px, stops the paddle just below the centre
            // line, between -1 and -0.49.
            session.Do("move 600 1500", "wait 0.5");
            Assert.InRange(At("P1_batton(Clone)").y, -1f, -0.49f);
            session.Do("move 50 100", "wait 0.5");
            Assert.InRange(At("P1_batton(Clone)").x, -3.01f, -1.9f);
            session.Do("up");
            // A hard hit from the puck leaves the released paddle below its half's lower limit.
            Session.Find("P1_batton(Clone)").transform.position = new Vector3(0, -7.9f, 1);
            // Within 0.1 s the released paddle is pulled back up to y = -7.5.
            session.Do("wait 0.1");
            Assert.InRange(At("P1_batton(Clone)").y, -7.51f, -7.49f);

            BattonController computer = Session.Get<BattonController>("AIMiserableMarv(Clone)");
            // A finger dragged in the computer's half does not take its paddle: its controller
            // still reports touch id 11 rather than 3.
            session.Do("touch 3 began 400 1200", "touch 3 moved 100 1000", "wait 0.2", "touch 3 ended 100 1000");
            Assert.Equal(11, computer.GetTouchId());
        }

        [Fact]
        public void DuelTakesOneFingerForEachPaddle()
        {
            using Session session = Duel();
            // In a duel each paddle takes the finger that began in its half: touch 1 at 400 px
            // drives player one and touch 2 at 1200 px drives player two, to x near -2 and 2.
            session.Do("touch 1 began 400 400", "touch 2 began 400 1200", "touch 1 moved 200 300", "touch 2 moved 600 1300", "wait 0.5");
            Assert.InRange(At("P1_batton(Clone)").x, -2.2f, -1.8f);
            Assert.InRange(At("P2_batton(Clone)").x, 1.8f, 2.2f);
            Assert.InRange(At("P2_batton(Clone)").y, 4f, 5f);
            // Ending touch 1 leaves its paddle where it was, while player two's paddle, dragged
            // toward the bottom, stops just above the centre line, between 0.49 and 1.
            session.Do("touch 1 ended 200 300", "touch 2 moved 600 500", "wait 0.5");
            Assert.InRange(At("P2_batton(Clone)").y, 0.49f, 1f);
            Assert.InRange(At("P1_batton(Clone)").x, -2.2f, -1.8f);

            // Cancelling touch 2 frees player two's paddle, so the new touch 5 in that half takes
            // it over.
            session.Do("touch 2 canceled 600 500", "touch 5 began 200 1300", "wait 0.5");
            Assert.InRange(At("P2_batton(Clone)").x, -2.2f, -1.8f);
        }

        [Fact]
        public void GoalScoresFlashesAndBringsThePuckBack()
        {
            using Session session = Duel();
            // A goal for player one updates the score, shows Goal! and hides the puck.
            session.Goal(true);
            string goal = session.Show();
            Assert.Contains("text Scores/P1Score \"1\"", goal);
            Assert.Contains("text Scores/P2Score \"0\"", goal);
            Assert.Contains("text Texts/NoticeP1 \"Goal!\"", goal);
            Assert.False(Session.Get<Renderer>("puc(Clone)").enabled);

            // After 2 s the puck is back within 0.6 of the centre and visible again, and the
            // notice is cleared.
            session.Do("wait 2");
            Assert.InRange(((Vector2)At("puc(Clone)")).magnitude, 0f, 0.6f);
            Assert.True(Session.Get<Renderer>("puc(Clone)").enabled);
            Assert.Contains("text Texts/NoticeP1 \"\"", session.Show());

            // Goal(false) credits player two.
            session.Goal(false);
            Assert.Contains("text Scores/P2Score \"1\"", session.Show());
        }

        [Fact]
        public void PuckBouncesOffTheWallsAtItsCappedSpeed()
        {
            using Session session = Duel();
            Rigidbody2D puck = Session.Get<Rigidbody2D>("puc(Clone)");
            // From (0, 2) the puck is thrown left at 100 units a second.
            puck.transform.position = new Vector3(0, 2, 1);
            puck.velocity = new Vector2(-100, 0);
            session.Do("wait 0.05");
            // Within 0.05 s its speed is capped near 30; at that speed the left wall, about 3.6
            // away, is reached in roughly 0.12 s, so 0.15 s later the puck is moving right and
            // still inside ±3.61.
            Assert.InRange(puck.velocity.magnitude, 25f, 30.01f);
            session.Do("wait 0.15");
            Assert.True(puck.velocity.x > 0);
            Assert.InRange(puck.transform.position.x, -3.61f, 3.61f);
        }

        [Fact]
        public void SeventhGoalWinsTheMatch()
        {
            using Session session = Duel();
            // Six goals, with 2.2 s for the puck to return, leave no winner yet.
            session.Goals(6, true);
            session.Do("wait 2.2");
            Assert.Contains("text Scores/P1Score \"6\"", session.Show());
            Assert.False(Session.Find("UI/GamePanel/P1Wins"));
            // The seventh goal shows P1Wins at once, and 0.2 s later every physics body is gone.
            session.Goal(true);
            Assert.True(Session.Find("UI/GamePanel/P1Wins"));
            string end = session.Do("wait 0.2", "show");
            Assert.Contains("text Scores/P1Score \"7\"", end);
            Assert.DoesNotContain("body", end);
        }

        [Fact]
        public void ComputerStrikesThePuckAndScoresAgainAfterAGoal()
        {
            using Session session = Championship();
            // Waits 2 s, then rests the puck in the computer's half at (-3.2, 6.5).
            session.Do("wait 2");
            Rigidbody2D puck = Session.Get<Rigidbody2D>("puc(Clone)");
            puck.transform.position = new Vector3(-3.2f, 6.5f, 1);
            puck.velocity = Vector2.zero;
            // canStrike is cleared, and the puck is still expected to be moving toward player
            // one's half 4 s later.
            Session.Get<AIHockeyPlayer>("AIMiserableMarv(Clone)").canStrike = false;
            session.Do("wait 4");
            Assert.True(puck.velocity.y < 0);

            // Left alone for 240 s, the computer has to score at least twice; the P2 score is cut
            // out of the show text, so a line text Scores/P2Score "3" gives 3.
            session.Do("wait 240");
            string shown = session.Show();
            int conceded = int.Parse(shown.Split("text Scores/P2Score \"")[1].Split('"')[0]);
            Assert.True(conceded >= 2, shown);
        }

        [Fact]
        public void BlockerKnocksBackABodyTaggedForItsPlayerOnly()
        {
            using Session session = new Session();
            session.Start();
            // The blocker is built by hand: a trigger 10 × 1 × 1 at the origin, for player 1.
            GameObject blocker = new GameObject("Blocker");
            blocker.AddComponent<BattonBlocker>().PlayerNum = 1;
            BoxCollider zone = blocker.AddComponent<BoxCollider>();
            zone.isTrigger = true;
            zone.size = new Vector3(10, 1, 1);
            // Two bodies start at y = 2 on either side and move down at 5 into the trigger.
            Rigidbody mine = Body("batton_p1", -2), other = Body("batton_p2", 2);
            session.Do("wait 0.5");
            // Only the body tagged batton_p1 is knocked back, up at 5.5; the batton_p2 body keeps
            // its starting velocity exactly.
            Assert.Equal(new Vector3(0, 5.5f, 0), mine.velocity);
            Assert.Equal(new Vector3(0, -5, 0), other.velocity);
        }

        /// <summary>
        /// Builds a body named and tagged with the tag, with a box collider at (x, 2, 0), moving
        /// down at 5.
        /// </summary>
        static Rigidbody Body(string tag, float x)
        {
            GameObject go = new GameObject(tag);
            go.tag = tag;
            go.transform.position = new Vector3(x, 2, 0);
            go.AddComponent<BoxCollider>();
            Rigidbody body = go.AddComponent<Rigidbody>();
            body.velocity = new Vector3(0, -5, 0);
            return body;
        }
    }
}
