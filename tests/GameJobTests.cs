// One test a game job, each played through the host as a player would.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Shares the "game" collection with CoreRuleTests so the two classes never run at the same
    /// time.
    /// </summary>
    [Collection("game")]
    public class GameJobTests
    {
        /// <summary>A returning player: the tutorial done, plus the given saved values.</summary>
        static Dictionary<string, int> Returning(params (string key, int value)[] prefs)
        {
            // Values passed in override this entry too, xinshouYindao included.
            var all = new Dictionary<string, int> { { "xinshouYindao", 1 } };
            foreach (var p in prefs) all[p.key] = p.value;
            return all;
        }

        /// <summary>A returning player's run: the start button, then the car offer declined.</summary>
        static Screen StartRun(HostSession s)
        {
            s.StartUp();
            s.Send("click startBtn");
            s.Send("click xiexieGo");
            // A short wait lets the declined offer close and the run begin before the screen is
            // read.
            s.Wait(0.2f);
            return s.Show();
        }

        /// <summary>Lets the hero fall, waits out the revive countdown and collects once.</summary>
        static Screen FallAndCollect(HostSession s)
        {
            // Releasing the drag stops all steering, so the hero falls within the wait below.
            s.EndDrag();
            // The 15 s covers the fall and the revive countdown until the collect panel appears.
            s.WaitFor(sc => sc.Has("lingquInfo"), 15);
            s.Send("click lingquBtn");
            s.Wait(0.1f);
            return s.Show();
        }

        [Fact]
        public void StartUpShowsTheStartPanel()
        {
            using var s = new HostSession();
            Screen screen = s.StartUp();
            Assert.True(screen.Has("KaishiInfo") && screen.Has("logo") && screen.Has("shengyinGuanBtn"));
            // At start the sound is on: only the button that turns it off is shown, and no run is
            // on.
            Assert.False(screen.Has("shengyinKaiBtn") || screen.Has("gameInfo"));
            Assert.True(screen.Z > 0, "the hero is loaded and walks on the menu");
            Assert.Contains("banner shown", s.Log);
        }

        [Fact]
        public void FirstRunStartsAtOnceLaterOnesAfterTheCarOffer()
        {
            using (var first = new HostSession())
            {
                // With no saved prefs the tutorial is not done, and the start button opens the run
                // directly with no car offer.
                first.StartUp();
                first.Send("click startBtn");
                Screen screen = first.Show();
                Assert.True(screen.Has("gameInfo") && !screen.Has("KaishiInfo") && !screen.Has("cheTishiInfo"));
            }
            using var later = new HostSession(Returning());
            later.StartUp();
            later.Send("click startBtn");
            later.Wait(1.5f);
            Screen offer = later.Show();
            Assert.True(offer.Has("cheTishiInfo") && !offer.Has("gameInfo"));
            // 1.5 s after the start button, the car offer shows its countdown at about 0.5.
            Assert.InRange(offer.Number("daojishi"), 0.4f, 0.6f);
            // Left alone, the offer closes by itself and the run begins within the next 1.7 s.
            later.Wait(1.7f);
            Assert.True(later.Show().Has("gameInfo"));
        }

        [Fact]
        public void TheHeroWalksAndTheDistanceCounts()
        {
            using var s = new HostSession(Returning());
            Screen start = StartRun(s);
            // Steers for up to 60 s, stopping at a fall or once the score passes 201.
            Screen screen = s.Balance(sc => sc.Down || sc.Number("defenText") > 201, 60);
            Assert.False(screen.Down);
            Assert.InRange(screen.Z - start.Z, 195, 215);
            // The score text tracks the distance walked since the start, within 2.
            Assert.InRange(screen.Number("defenText") - (screen.Z - start.Z), -2, 2);
            foreach (string pref in new[] { "Moving_Finish1", "Moving_Finish2", "Moving_Finish3" })
            {
                // Reaching this distance sets all three prefs to 1 and logs an event for each.
                Assert.Equal(1, s.Pref(pref));
                Assert.Contains("event " + pref, s.Log);
            }
        }

        [Fact]
        public void DragAndButtonsSteerAndFullTiltFalls()
        {
            using var s = new HostSession(Returning());
            Screen start = StartRun(s);
            s.Send("press dianjiLeftBtn");
            // Holding the left button for 0.6 s leans him left of his starting tilt and moves him
            // to negative X.
            s.Wait(0.6f);
            Screen left = s.Show();
            s.Send("click dianjiLeftBtn");
            Assert.True(left.Tilt < start.Tilt - 0.05f && left.X < 0, "the left button pushes the balance left");
            // A drag of +180 turns the tilt and position back to the right of where the button
            // left them.
            s.Send("drag dianjiTuohuaiBtn 180");
            s.Wait(1f);
            Screen right = s.Show();
            Assert.True(right.Tilt > left.Tilt && right.X > left.X, "a drag to the right tilts him right");
            s.Send("drag dianjiTuohuaiBtn 90");
            // A further +90 pushes past full tilt, and he falls to the right within 5 s.
            Screen fallen = s.WaitFor(sc => sc.Down, 5);
            Assert.True(fallen.Down && fallen.X > 1, "past full tilt he falls");
        }

        [Fact]
        public void DrunkennessGrowsEveryFewSeconds()
        {
            using var s = new HostSession(Returning());
            Screen start = StartRun(s);
            Assert.Equal(0, start.Number("zuijiuduSlider"));
            // Steering keeps him up for 6.5 s, after which the slider reads 0.1 to three decimals.
            Screen screen = s.Balance(sc => sc.Down, 6.5f);
            Assert.False(screen.Down);
            Assert.Equal(0.1f, screen.Number("zuijiuduSlider"), 3);
        }

        [Fact]
        public void ItemsOnTheRoad()
        {
            using var s = new HostSession(Returning());
            Screen start = StartRun(s);
            var seen = new List<Screen>();
            // Keep him upright, lean left past the dog, and ride on until the cone in the middle lane.
            Screen end = s.Balance(sc => { seen.Add(sc); return sc.Down; }, 90,
                sc => sc.Number("defenText") > 192 && sc.Number("defenText") < 206 ? -0.45f : 0);
            Assert.True(end.Down);
            // At some point he held 50 cash, an excellentGo line was shown, and a line starting
            // with money_shangxia_0418 appeared.
            Assert.Contains(seen, sc => sc.Value("chaopiaoText") == "50");
            Assert.Contains(seen, sc => sc.Lines.Contains("excellentGo"));
            Assert.Contains(seen, sc => sc.Lines.Any(l => l.StartsWith("money_shangxia_0418")));
            var slider = seen.Select(sc => sc.Number("zuijiuduSlider")).ToList();
            // Some step lowers the slider, so at least one item seen on the way reduces it.
            Assert.Contains(Enumerable.Range(1, slider.Count - 1), i => slider[i] < slider[i - 1]);
            foreach (string item in new[] { "chaopiao", "jiejiuyao", "gou", "che", "luzhang2" })
            {
                // The host logs a line with this prefix followed by the item's name for each item
                // hit.
                Assert.Contains("碰撞" + item, s.Log);
            }
            Assert.True(end.Value("chaopiaoText") != "50", "the car left a trail of cash");
            // The police line fells him too, after a revive.
            s.Wait(1.2f);
            s.Send("click mianfeiFuhuoBtn");
            s.Balance(sc => sc.Down, 30);
            Assert.Contains("碰撞jingjiexian", s.Log);
        }

        [Fact]
        public void FallingRevivesForAnAdOrForCash()
        {
            // He starts with 150 cash. With no steering he falls within 10 s, and the revive panel
            // asks 100.
            using var s = new HostSession(Returning(("chaopiao", 150)));
            StartRun(s);
            Screen revive = s.WaitFor(sc => sc.Has("fuhuoInfo"), 10);
            Assert.True(revive.Down);
            Assert.Equal("100", revive.Value("fuhuoQianText"));
            s.Send("click chaopiaoFuhuoBtn");
            Screen up = s.Show();
            // A cash revive stands him upright at X 0 and leaves 50 saved.
            Assert.True(!up.Down && !up.Has("fuhuoInfo") && up.X == 0);
            Assert.Equal(50, s.Pref("chaopiao"));
            // Within one run a second fall skips the revive panel.
            Screen second = s.WaitFor(sc => sc.Has("lingquInfo") || sc.Has("fuhuoInfo"), 10);
            Assert.True(second.Has("lingquInfo"), "a second fall goes straight to the collect panel");

            s.Send("click lingquBtn");
            s.Send("click startBtn");
            s.Send("click xiexieGo");
            s.WaitFor(sc => sc.Has("fuhuoInfo"), 10);
            // Now holding less than the 100 asked, the cash revive is refused and the panel stays.
            s.Send("click chaopiaoFuhuoBtn");
            Assert.True(s.Show().Has("fuhuoInfo"), "not enough cash: nothing happens");
            // The free revive plays a rewarded ad and stands him up.
            s.Send("click mianfeiFuhuoBtn");
            Screen free = s.Show();
            Assert.True(!free.Down && !free.Has("fuhuoInfo"));
            Assert.Contains("rewarded ad", s.Log);
        }

        [Fact]
        public void CollectOnceOrTwiceAndKeepTheBest()
        {
            using var s = new HostSession(Returning());
            StartRun(s);
            // Steers until the cash text reads 50, then lets him fall.
            Screen rich = s.Balance(sc => sc.Value("chaopiaoText") == "50", 30);
            Assert.Equal("50", rich.Value("chaopiaoText"));
            s.EndDrag();
            Screen collect = s.WaitFor(sc => sc.Has("lingquInfo"), 15);
            Assert.Equal("50", collect.Value("chaopiaoText"));
            int best = (int)collect.Number("zuiyuanJuliText");
            Assert.True(best > 55);
            // Doubling turns the 50 collected into 100 on the start panel. The best distance is
            // saved and shown with an "m" suffix.
            s.Send("click shuangbeiBtn");
            Screen panel = s.Show();
            Assert.True(panel.Has("KaishiInfo") && panel.Has("go2"));
            Assert.Equal("100", panel.Value("chaopiaoText"));
            Assert.Equal(best + "m", panel.Value("zuiyuanJuliText"));
            Assert.Equal("Lv.1", panel.Value("leftLvText"));
            Assert.Equal(best, s.Pref("zuiyuanJuli"));

            s.Send("click startBtn");
            s.Send("click xiexieGo");
            s.WaitFor(sc => sc.Has("lingquInfo"), 15);
            // A plain collect shows an interstitial. This run adds no cash and does not beat the
            // saved best.
            s.Send("click lingquBtn");
            Assert.Contains("interstitial", s.Log);
            Assert.Equal(100, s.Pref("chaopiao"));
            Assert.Equal(best, s.Pref("zuiyuanJuli"));
        }

        [Fact]
        public void UpgradesBuyRefuseAndStopAtTheLastLevel()
        {
            // Starts with 150 cash and the left upgrade at level 4.
            using var s = new HostSession(Returning(("chaopiao", 150), ("zuijiuduDengji", 4)));
            StartRun(s);
            Screen panel = FallAndCollect(s);
            Assert.Equal("Lv.4", panel.Value("leftLvText"));
            s.Send("click leftJiaBtn");
            panel = s.Show();
            Assert.Equal("Lv.5", panel.Value("leftLvText"));
            Assert.Equal("30", panel.Value("chaopiaoText"));
            // At Lv.5 a further click changes nothing and opens no coin offer.
            s.Send("click leftJiaBtn");
            panel = s.Show();
            Assert.Equal("Lv.5", panel.Value("leftLvText"));
            Assert.False(panel.Has("jinbiTishiInfo"), "the last level refuses");
            // The right step to Lv.2 takes the remaining 30 cash.
            s.Send("click rightJiaBtn");
            panel = s.Show();
            Assert.Equal("Lv.2", panel.Value("rightLvText"));
            Assert.Equal("0", panel.Value("chaopiaoText"));
            // With no cash left, the next upgrade is refused and the coin offer opens. The saved
            // cash stays 0.
            s.Send("click rightJiaBtn");
            panel = s.Show();
            Assert.Equal("Lv.2", panel.Value("rightLvText"));
            Assert.True(panel.Has("jinbiTishiInfo"), "too little cash opens the coin offer");
            Assert.Equal(0, s.Pref("chaopiao"));
        }

        [Fact]
        public void CoinOfferPaysAfterAnAdOrCloses()
        {
            using var s = new HostSession(Returning());
            StartRun(s);
            FallAndCollect(s);
            // With no cash the upgrade opens the coin offer, and guanbiBtn closes it without
            // paying.
            s.Send("click rightJiaBtn");
            s.Send("click guanbiBtn");
            Assert.False(s.Show().Has("jinbiTishiInfo"));
            s.Send("click rightJiaBtn");
            // huodeBtn closes the offer and adds 100 to both the shown and the saved cash.
            s.Send("click huodeBtn");
            Screen panel = s.Show();
            Assert.False(panel.Has("jinbiTishiInfo"));
            Assert.Equal("100", panel.Value("chaopiaoText"));
            Assert.Equal(100, s.Pref("chaopiao"));
        }

        [Fact]
        public void CarOfferRidesOrWalks()
        {
            using (var ride = new HostSession(Returning()))
            {
                ride.StartUp();
                ride.Send("click startBtn");
                ride.Send("click huodeGo");
                // Balance with an always-false condition simply steers for the full time. Riding
                // covers more than 8 in one second.
                Screen a = ride.Balance(sc => false, 1.5f);
                Screen b = ride.Balance(sc => false, 1);
                Assert.True(b.Z - a.Z > 8, "riding the car is fast");
                Screen c = ride.Balance(sc => sc.Number("chaopiaoText") > 0, 5);
                Assert.True(c.Number("chaopiaoText") > 0, "the car leaves a trail of cash");
            }
            using var walk = new HostSession(Returning());
            walk.StartUp();
            walk.Send("click startBtn");
            walk.Send("click xiexieGo");
            Screen e = walk.Balance(sc => false, 1.5f);
            Screen f = walk.Balance(sc => false, 1);
            // Walking covers 4 to 6 in the same second.
            Assert.InRange(f.Z - e.Z, 4, 6);
        }

        [Fact]
        public void SoundSwitch()
        {
            using var s = new HostSession();
            s.StartUp();
            // Turning the sound off swaps the button shown and saves shengyinKaiguan as 0. Turning
            // it back on saves 1.
            s.Send("click shengyinGuanBtn");
            Screen off = s.Show();
            Assert.True(off.Has("shengyinKaiBtn") && !off.Has("shengyinGuanBtn"));
            Assert.Equal(0, s.Pref("shengyinKaiguan"));
            s.Send("click shengyinKaiBtn");
            Screen on = s.Show();
            Assert.True(on.Has("shengyinGuanBtn") && !on.Has("shengyinKaiBtn"));
            Assert.Equal(1, s.Pref("shengyinKaiguan"));
        }

        [Fact]
        public void StoreAnswersUnpaid()
        {
            using var s = new HostSession();
            Screen before = s.StartUp();
            // Neither store button gets a purchase or a restore through. Both log their outcome
            // and open no panel, so the screen keeps its line count.
            s.Send("click noAdsBtn");
            s.Send("click iapBtn");
            Screen after = s.Show();
            Assert.Contains("did not go through", s.Log);
            Assert.Contains("nothing to restore", s.Log);
            Assert.Equal(before.Lines.Count, after.Lines.Count);
        }

        [Fact]
        public void LeaderboardSignInIsRefused()
        {
            using var s = new HostSession();
            Screen before = s.StartUp();
            // The refused sign-in is logged, the leaderboard UI is never requested, and the screen
            // is unchanged.
            s.Send("click paihangBtn");
            Screen after = s.Show();
            Assert.Contains("sign-in refused", s.Log);
            Assert.DoesNotContain("ShowLeaderboardUI", s.Log);
            Assert.Equal(before.Lines.Count, after.Lines.Count);
        }

        [Fact]
        public void TutorialOnTheFirstRun()
        {
            using var s = new HostSession();
            s.StartUp();
            s.Send("click startBtn");
            // On a first run the swipe tip appears, and the hero does not move while it is up.
            Screen tip = s.WaitFor(sc => sc.Has("xinshouyindaoInfo"), 5);
            Assert.True(tip.Has("guanbi"));
            s.Wait(1.2f);
            Assert.Equal(tip.Z, s.Show().Z);
            // A small drag and its release close the tip.
            s.Send("drag dianjiTuohuaiBtn 20");
            s.EndDrag();
            Assert.False(s.Show().Has("xinshouyindaoInfo"), "a drag closes the swipe tip");
            var texts = new HashSet<string>();
            bool drunkTip = false;
            // Steers until he falls or four different tip texts have been seen, noting whether the
            // drunkenness tip showed.
            s.Balance(sc =>
            {
                if (sc.Has("duobiTishiText")) texts.Add(sc.Value("duobiTishiText"));
                drunkTip |= sc.Has("zuijiuduTishi");
                return sc.Down || texts.Count == 4;
            }, 70);
            Assert.Equal(1, s.Pref("xinshouYindao"));
            Assert.True(drunkTip);
            string table = File.ReadAllText(Path.Combine(UnityEngine.Resources.RootPath, "Config", "LanguageJsonData.txt"));
            Assert.Equal(4, texts.Count);
            // Each tip text appears, in quotes, in the language table under the test process's
            // Resources.RootPath.
            Assert.All(texts, t => Assert.Contains("\"" + t + "\"", table));
        }
    }
}
