// The rules the jobs rest on, through the game's own code in this process: the frame clock, events,
// sprite ids, tables, script pools and the queue that spreads work over frames; and SceneRandom.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CustomUnity;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Both test classes share the "game" collection, so xUnit runs them one after another. Tick,
    /// EventCenter, the pools and the singletons are static state, and these tests change it.
    /// </summary>
    [Collection("game")]
    public class CoreRuleTests
    {
        /// <summary>
        /// Advances the engine clock, then runs Tick.Update once. The default 0.11 s is just over
        /// the 0.1 s intervals used below, so a 0.1 s repeating callback comes due once per Frame
        /// (three frames give repeats == 3).
        /// </summary>
        static void Frame(float seconds = 0.11f)
        {
            EngineLoop.Step(seconds);
            Tick.Update();
        }

        [Fact]
        public void Tick_KeepsOneRegistrationAndRunsCallbacksOnTime()
        {
            int updates = 0, once = 0, repeats = 0, delayed = 0;
            var args = new List<string>();
            Action update = () => updates++;
            Action onceFun = () => once++;
            Action repeat = () => repeats++;
            Action delay = () => delayed++;
            Tick.AddUpdate(update);
            // Adding the same delegate a second time must not double its per-frame call: updates
            // is 1 after one frame.
            Tick.AddUpdate(update);
            Tick.AddCallback(onceFun, 0.25f);
            Tick.AddCallback(repeat, 0.1f, 0, true);
            Tick.AddCallback<string>(a => args.Add(a), "hello", 0.15f);
            // The test expects these two delay registrations of one delegate to produce a single
            // call in total, both by 0.33 s and still by 0.55 s.
            Tick.AddDelayCallback(delay, 0.1f, true);
            Tick.AddDelayCallback(delay, 0.25f, true);
            // At 0.11 s the update has run once and the 0.25 s one-shot is not yet due.
            Frame();
            Assert.Equal(1, updates);
            Assert.Equal(0, once);
            Frame();
            // Three frames reach 0.33 s. The one-shot and the 0.15 s argument callback have each
            // fired once, and the update has run once per frame.
            Frame();
            Assert.Equal(3, updates);
            Assert.Equal(1, once);
            Assert.Equal(new[] { "hello" }, args);
            Assert.Equal(1, delayed);
            // Removal is by the same delegate instance that was registered. After it, neither the
            // repeat nor the update runs in the next 0.22 s.
            Tick.RemoveCallback(repeat);
            Tick.RemoveUpdate(update);
            int repeatsSoFar = repeats;
            Frame();
            Frame();
            Assert.Equal(3, repeatsSoFar);
            Assert.Equal(3, repeats);
            Assert.Equal(3, updates);
            Assert.Equal(1, once);
            Assert.Equal(1, delayed);
        }

        [Fact]
        public void EventCenter_BroadcastsToEveryListenerAndNobody()
        {
            var got = new List<string>();
            // Listeners on one event are called in the order they were added, each with the
            // broadcast argument.
            EventCenter.AddListener<string>(EGameEvent.eeGameEvent_SDK_GET_ACHV, a => got.Add("first " + a));
            EventCenter.AddListener<string>(EGameEvent.eeGameEvent_SDK_GET_ACHV, a => got.Add("second " + a));
            EventCenter.Broadcast<string>(EGameEvent.eeGameEvent_SDK_GET_ACHV, "x");
            Assert.Equal(new[] { "first x", "second x" }, got);
            // These broadcasts have no listener added in this test, one with two arguments and one
            // with none. The test passes only if they return without throwing.
            EventCenter.Broadcast<string, long>(EGameEvent.eeGameEvent_SDK_REPORT_SCORE, "LEADERBOARD_ID", 12);
            EventCenter.Broadcast(EGameEvent.eGameEvent_None);
        }

        [Fact]
        public void GameDta_GivesANewSpriteIdOnEveryRead()
        {
            // Each read of the property hands out the previous value plus one, so three reads give
            // first, first+1 and first+2. Any read, even for logging, uses up an id.
            ulong first = GameDta.Instance.spriteId;
            Assert.Equal(first + 1, GameDta.Instance.spriteId);
            Assert.Equal(first + 2, GameDta.Instance.spriteId);
        }

        [Fact]
        public void JsonNetManager_ReadsItsFormatAndCallsBackOnceAllTablesAreIn()
        {
            // A fresh temp folder per run keeps the table files of parallel or repeated runs
            // apart.
            string root = Path.Combine(Path.GetTempPath(), "tables-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "Config"));
            // This table has CRLF line endings, a trailing comma before the closing bracket and id
            // "1" twice. The asserts below expect 2 entries, with id 1 keeping Distance 10 from
            // its first row.
            File.WriteAllText(Path.Combine(root, "Config", "ItemJsonData.txt"),
                "[\r\n{\"id\":\"1\",\"Distance\":10},\r\n{\"id\":\"2\",\"Distance\":12},\r\n{\"id\":\"1\",\"Distance\":99},\r\n]\r\n");
            File.WriteAllText(Path.Combine(root, "Config", "GroupJsonData.txt"),
                "[\n{\"id\":\"7\",\"ItemID_Weight\":\"1_1\"},\n]\n");
            // Resources.RootPath is process-wide, so it is saved here and restored in finally for
            // the tests that follow.
            string oldRoot = UnityEngine.Resources.RootPath;
            try
            {
                UnityEngine.Resources.RootPath = root;
                // The coroutine host must exist before loading, because the tables are read over
                // later frames: called stays 0 until Frame runs.
                MonoBehaviourSingleton<CoroutineManager>.GetSingleton();
                // Dispose empties the manager first, so only the two tables added here are loaded.
                JsonNetManager.Instance.Dispose();
                int called = 0;
                JsonNetManager.Instance.LoadCallback = () => called++;
                JsonNetManager.Instance.AddJson<ItemJsonData>();
                JsonNetManager.Instance.AddJson<GroupJsonData>();
                Assert.Equal(0, called);
                // After five frames the callback has run exactly once, after both tables are in,
                // not once per table.
                for (int i = 0; i < 5; i++) Frame();
                Assert.Equal(1, called);
                Assert.Equal(2, JsonNetManager.Instance.GetJsonAllList<ItemJsonData>().Count);
                // A row can be looked up by an int or a string id alike.
                Assert.Equal(10, JsonNetManager.Instance.GetJson<ItemJsonData>(1).Distance);
                Assert.Equal(12, JsonNetManager.Instance.GetJson<ItemJsonData>("2").Distance);
                Assert.Equal("1_1", JsonNetManager.Instance.GetJson<GroupJsonData>(7).ItemID_Weight);
                // An id missing from the table gives null rather than an exception.
                Assert.Null(JsonNetManager.Instance.GetJson<GroupJsonData>(8));
            }
            finally
            {
                UnityEngine.Resources.RootPath = oldRoot;
                // Disposing again keeps the temp tables out of later tests before the folder is
                // deleted.
                JsonNetManager.Instance.Dispose();
                Directory.Delete(root, true);
            }
        }

        class Pooled : BaseScriptPool
        {
            public int value;
            /// <summary>
            /// A negative first argument makes Init return false, and GetIdleObject then returns
            /// null. With no arguments, value defaults to 1.
            /// </summary>
            public override bool Init(object[] objs)
            {
                value = objs != null && objs.Length > 0 ? (int)objs[0] : 1;
                return value >= 0;
            }
            /// <summary>
            /// Called on recovery: a recovered object reads value 0 until it is handed out again.
            /// </summary>
            public override void Clear() { value = 0; }
        }

        [Fact]
        public void ScriptPool_ReusesRecoveredObjectsAndTheSweepDropsLongIdleOnes()
        {
            Pooled a = ScriptPool<Pooled>.GetIdleObject(5);
            Assert.Equal(5, a.value);
            Assert.Null(ScriptPool<Pooled>.GetIdleObject(-1));
            // Recovering the same object twice, or one that never came from the pool, must not
            // break the pool. After this, one idle object is handed out again and the next request
            // builds a new one.
            ScriptPool<Pooled>.RecoveryObject(a);
            ScriptPool<Pooled>.RecoveryObject(a);
            ScriptPool<Pooled>.RecoveryObject(new Pooled());
            Assert.True(a.IsIdle);
            Assert.Equal(0, a.value);
            Pooled b = ScriptPool<Pooled>.GetIdleObject(6);
            Assert.Same(a, b);
            Assert.NotSame(a, ScriptPool<Pooled>.GetIdleObject(7));

            ScriptPool<Pooled>.RecoveryObject(b);
            // A sweep right after recovery keeps the idle object. Once its idle start is moved 250
            // s back, the next sweep drops it and GetIdleObject builds a new one.
            PoolData.Instance.CheckRecoveryScript();
            Assert.Same(b, ScriptPool<Pooled>.GetIdleObject(8));
            ScriptPool<Pooled>.RecoveryObject(b);
            b.idleStartTime = DateTime.Now.AddSeconds(-250);
            PoolData.Instance.CheckRecoveryScript();
            Assert.NotSame(b, ScriptPool<Pooled>.GetIdleObject(9));
        }

        [Fact]
        public void QueueAction_SpreadsQueuedArgumentsOverFrames()
        {
            var got = new List<int>();
            Action<int> fun = got.Add;
            QueueAction.AddCallback(fun, 1, 0);
            QueueAction.AddCallback(fun, 2, 0);
            QueueAction.AddCallback(fun, 3, 0);
            // Entries queued with the same trailing argument run one at a time: after the first
            // frame only 1 has run. By the fourth frame all three have run, in order.
            Frame();
            Assert.Equal(new[] { 1 }, got);
            Frame();
            Frame();
            Frame();
            Assert.Equal(new[] { 1, 2, 3 }, got);

            // Removing by delegate passes over the entries of another arity or argument type.
            Action<int, int, int> three = (a, b, c) => got.Add(a + b + c);
            Action<int, int> two = (a, b) => got.Add(a + b);
            var texts = new List<string>();
            QueueAction.AddCallback(three, 10, 10, 10, 0);
            QueueAction.AddCallback(two, 10, 10, 0);
            QueueAction.AddCallback(fun, 4, 0);
            QueueAction.AddCallback<string>(texts.Add, "left", 0);
            QueueAction.RemoveCallback(three);
            QueueAction.RemoveCallback(two);
            QueueAction.RemoveCallback(fun);
            Frame();
            Frame();
            // Nothing new in got shows that the int entry added with fun was removed as well. The
            // string entry, whose delegate was never removed, still ran.
            Assert.Equal(new[] { 1, 2, 3 }, got);
            Assert.Equal(new[] { "left" }, texts);
        }

        [Fact]
        public void LoadRecords_CarryTheirCallbackAndClearOnRecovery()
        {
            var got = new List<string>();
            ResHelper.OnResNodeLoadOver node = (path, obj, p) => got.Add(path + " " + p);
            ResHelper.OnResObjectsLoadOver all = (path, objs, p) => got.Add(path + " all " + objs.Length);
            // Five arguments set up a single-object record or, with true, a multi-object one. The
            // four-argument call below is rejected, so GetIdleObject returns null.
            ResLoadInfo one = ScriptPool<ResLoadInfo>.GetIdleObject("a/b", node, 7, "b", false);
            ResLoadInfo many = ScriptPool<ResLoadInfo>.GetIdleObject("c", all, 8, "c", true);
            Assert.Null(ScriptPool<ResLoadInfo>.GetIdleObject("d", node, 9, "d"));
            Assert.True(one.IsCallBack(node) && many.IsCallBack(all));
            // A multi-object record does not keep its callback as LoadOver. IsCallBack still
            // matches it.
            Assert.Null(many.LoadOver);
            // The callback reports the length of the array set here, so it writes "c all 2".
            many.SetObjs(new UnityEngine.Object[2]);
            one.CallBack();
            many.CallBack();
            Assert.Equal(new[] { "a/b 7", "c all 2" }, got);
            one.RecoveryScriptPool();
            // Recovering the record into its pool clears its name and callback.
            Assert.True(one.ResName == null && one.LoadOver == null);

            ResHelper.OnObjectLoadOver objectOver = (path, obj, p) => got.Add(path + " " + obj + " " + p);
            ResObjectLoadInfo plain = ScriptPool<ResObjectLoadInfo>.GetIdleObject("e", objectOver, 1, "e");
            ResObjectLoadInfo packed = ScriptPool<ResObjectLoadInfo>.GetIdleObject("f", objectOver, 2, "f", true);
            // For object records four arguments are enough and a fifth true marks the record
            // compressed. Three arguments are rejected.
            Assert.Null(ScriptPool<ResObjectLoadInfo>.GetIdleObject("g", objectOver, 3));
            Assert.True(!plain.IsCompress && packed.IsCompress);
            plain.SetObj("text");
            plain.CallBack();
            Assert.Equal("e text 1", got.Last());

            var ev = new CEvent(EGameEvent.eeGameEvent_HeroDie);
            ev.AddParam("hero", 1);
            // Adding a key a second time replaces its value instead of adding a parameter, so the
            // count stays 1. A key never added reads null.
            ev.AddParam("hero", 2);
            Assert.Equal(2, ev.GetParam("hero"));
            Assert.Null(ev.GetParam("dog"));
            Assert.Equal(1, ev.GetParamCount());
        }

        [Fact]
        public void SpritesManager3D_FindsSpritesByDistanceTypeAndPredicate()
        {
            var mgr = SpritesManager3D.Instance;
            Assert.NotNull(GameInstance.Instance.HideRootContainer);
            // Builds a sprite of the given type with a pooled SpriteData and places it. The type's
            // name is used as the sprite name.
            Eldara.Game.Sprite.TPlayer Sprite(ulong id, SpriteType type, Vector3 pos)
            {
                var sprite = mgr.CreateSprite<Eldara.Game.Sprite.TPlayer>(id, (int)type, type.ToString(), 0);
                sprite.Data = ScriptPool<SpriteData>.GetIdleObject();
                sprite.spacial.worldPosi = pos;
                return sprite;
            }
            var cone = Sprite(9001, SpriteType.luzhang, new Vector3(0, 0, 0));
            var cash = Sprite(9002, SpriteType.chaopiao, new Vector3(3, 0, 0.5f));
            var far = Sprite(9003, SpriteType.chaopiao, new Vector3(5, 0, 10));
            Frame();
            // Creating an id that already exists returns the existing sprite and ignores the new
            // name.
            Assert.Same(cash, mgr.CreateSprite<Eldara.Game.Sprite.TPlayer>(9002, (int)SpriteType.chaopiao, "again", 0));
            // The result includes the centre sprite itself. Cash is about 3.04 from the cone,
            // inside 4, while far is about 11.2 away.
            Assert.Equal(new object[] { cone, cash }, mgr.GetSpritesInDistance(cone, 4).OrderBy(s => s.tID));
            // With a type filter the luzhang cone drops out, leaving only cash.
            Assert.Equal(new object[] { cash }, mgr.GetSpritesInDistance(cone, 4, (int)SpriteType.chaopiao));
            // Only the z gap counts here: cash is 0.5 away and far is 10 away.
            Assert.Equal(new object[] { cone, cash }, mgr.GetSpritesInDistanceZ(cone, 1).OrderBy(s => s.tID));
            // The nearest search skips the sprite it starts from. From cash, with the type filter,
            // the only other chaopiao sprite is far.
            Assert.Same(cash, mgr.GetNearestSprite(cone));
            Assert.Same(far, mgr.GetNearestSprite(cash, (int)SpriteType.chaopiao));
            Assert.Same(far, mgr.Find(s => s.tID == 9003));
            Assert.Equal(2, mgr.FindSprites(s => s.tType == (int)SpriteType.chaopiao).Count);
            // Destroying is deferred: GetSprite still finds the sprite until Tick.LateUpdate runs.
            foreach (ulong id in new ulong[] { 9001, 9002, 9003 }) mgr.DestroySprite(id);
            Assert.Same(cash, mgr.GetSprite(9002));
            Tick.LateUpdate();
            Assert.Null(mgr.GetSprite(9002));
            Assert.Null(mgr.GetSprite(9001, (int)SpriteType.luzhang));
        }

        [Fact]
        public void ResLoad_GivesCopiesOfAnyAssetAndUnloadDestroysAnInstance()
        {
            MonoBehaviourSingleton<CoroutineManager>.GetSingleton();
            var got = new Dictionary<string, UnityEngine.Object>();
            ResHelper.OnResNodeLoadOver over = (path, obj, p) => got[path] = obj;
            ResLoad.Instance.LoadAssetBundle("Config/GroupJsonData", over);
            ResLoad.Instance.LoadAssetBundle("juese/zuihan", over);
            // Waits at most five frames, stopping as soon as both callbacks have arrived.
            for (int i = 0; i < 5 && got.Count < 2; i++) Frame();
            Assert.IsType<TextAsset>(got["Config/GroupJsonData"]);
            var hero = Assert.IsType<GameObject>(got["juese/zuihan"]);
            // Unloading with the instance passed destroys that instance after a frame. The check
            // uses == so that UnityEngine.Object's equality counts the destroyed object as null.
            ResLoad.Instance.UnLoadAssetBundle("juese/zuihan", null, hero);
            Frame();
            Assert.True(hero == null);
        }

        [Fact]
        public void TOneAnimator_KnowsClipsAndParametersOnceInitialized()
        {
            var animator = new GameObject("body").AddComponent<Animator>();
            animator.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { new AnimationClip { name = "walk", length = 1.5f } } };
            animator.SetFloat("BlendTreeX", 0.5f);
            var anim = new Eldara.Engine.Comp.TOneAnimator();
            // Initialize reads clips and parameters from the Animator. An unknown clip gives
            // length 0 and an unknown float gives -1.
            anim.Initialize(animator);
            Assert.Equal(1.5f, anim.GetClipLength("walk"));
            Assert.Equal(0f, anim.GetClipLength("run"));
            Assert.Equal(0.5f, anim.GetFloat("BlendTreeX"));
            Assert.Equal(-1f, anim.GetFloat("BlendTreeY"));
        }

        [Fact]
        public void SceneRandomKeepsOneListedChildActive()
        {
            var prefab = UnityEngine.Resources.Load<GameObject>("Scene/Prefabs_scene/scenebig_0425_02");
            GameObject segment = UnityEngine.Object.Instantiate(prefab);
            // An engine step without Tick.Update is enough for the component to pick its child. Of
            // the 3 listed children, all parented to the segment, exactly one stays active.
            EngineLoop.Step(0.1f);
            var list = segment.GetComponent<SceneRandom>().list;
            Assert.Equal(3, list.Count);
            Assert.All(list, go => Assert.Same(segment.transform, go.transform.parent));
            Assert.Single(list, go => go.activeSelf);
            UnityEngine.Object.Destroy(segment);
        }
    }
}
