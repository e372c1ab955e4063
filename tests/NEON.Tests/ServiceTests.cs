/*
 * Checks the Global service registry, the data-asset and variable lookups, and the UI camera. The
 * constructor boots and steps once, and xUnit runs it before every test because each test gets its
 * own instance.
 */
using NEON.Framework;
using NEON.Game.Managers;
using UnityEngine;
using Xunit;

namespace NEON.Tests
{
    /// <summary>
    /// Job A3: the service registry, data assets, config variables and the UI camera.
    /// </summary>
    public class ServiceTests : GameTest
    {
        public ServiceTests()
        {
            Engine.Start("BootBattle");
            Engine.Step();
        }

        [Fact]
        public void Services_are_found_under_global_made_lazily_and_replaced_once_destroyed()
        {
            var hub = Global.GetService<EventHub>();
            // Services sit under the Global object and are cached, whether fetched by generic type
            // or by Type.
            Assert.Same(Global.Instance.transform, hub.transform.parent);
            Assert.Same(hub, Global.GetService<EventHub>());
            Assert.Same(hub, Global.GetService(typeof(EventHub)));

            // A service not yet present is created on demand, which is logged. BulletManager is
            // expected to sit at the scene root rather than under Global.
            var music = Global.GetService<NeonMusic>();
            AssertLogged($"Lazy Creating Service {typeof(NeonMusic)}");
            Assert.Same(Global.Instance.transform, music.transform.parent);
            var pool = Global.GetService<BulletManager>();
            Assert.Null(pool.transform.parent);

            // Destroy takes effect at the frame step. After that, the cached reference compares
            // false and the lookup builds a fresh instance.
            Object.Destroy(pool.gameObject);
            Engine.Step();
            var fresh = Global.GetService<BulletManager>();
            Assert.NotSame(pool, fresh);
            Assert.True(fresh);
        }

        [Fact]
        public void First_registration_wins_and_an_unloaded_service_is_looked_up_again()
        {
            var first = new GameObject("A").AddComponent<BeamManager>();
            var second = new GameObject("B").AddComponent<BeamManager>();
            // Registering a second instance of the same type does not replace the first.
            Global.RegisterService(first);
            Global.RegisterService(second);
            Assert.Same(first, Global.GetService<BeamManager>());

            // After unloading, and with the first object destroyed at once, the lookup finds the
            // remaining instance in the scene.
            Global.UnloadService(typeof(BeamManager));
            Object.DestroyImmediate(first.gameObject);
            Assert.Same(second, Global.GetService<BeamManager>());
        }

        [Fact]
        public void Data_assets_and_variables_fall_back_when_missing()
        {
            Assert.NotNull(Global.GetDataAsset<PoolConfig>("PoolConfig"));
            Assert.Null(Global.GetDataAsset<PoolConfig>("Nothing"));

            // A missing variable name returns the given default and logs it, while a null name
            // returns 0.
            Global.Instance.GlobalVars.values["DoorTransition"] = 2;
            Assert.Equal(2f, (GlobalVariable)"DoorTransition");
            Assert.Equal(7f, Global.Variable("Missing", 7));
            AssertLogged("Global variable : Missing not set");
            Assert.Equal(0f, Global.Variable(null, 7));
        }

        [Fact]
        public void UI_camera_is_built_once_and_rebuilt_when_destroyed()
        {
            // The camera is built on first access with a culling mask of only the UI layer, then
            // reused until destroyed.
            var cam = Global.UICamera;
            Assert.Same(cam, Global.UICamera);
            Assert.Equal(LayerMask.GetMask("UI"), cam.cullingMask);
            Object.DestroyImmediate(cam.gameObject);
            Assert.True(Global.UICamera);
            Assert.NotSame(cam, Global.UICamera);
        }
    }
}
