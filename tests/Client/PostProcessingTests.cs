using GameClient;
using PostEffects;
using UnityEngine;
using Xunit;

namespace Tests.ClientJobs
{
    // PostProcessing on a camera runs its enabled effects each frame the camera renders, frees the resources of the
    // effects turned off (unless they keep them), and does nothing while it is disabled itself.
    [Collection("Unity")]
    public class PostProcessingTests
    {
        /// <summary>
        /// Exposes the protected material, so the test can see whether Blood holds or has freed its
        /// resources.
        /// </summary>
        private class ObservedBlood : Blood
        {
            public Material Material { get { return material; } }
        }

        [Fact]
        public void EffectsFollowTheirSwitches()
        {
            // Resets here and at the end, so static state such as PostEffect.blurCreated never
            // carries over between tests in the Unity collection.
            Engine.Reset();
            Host.Scenes.Register();
            Engine.LoadFirstScene("mobile_factory_v1"); // the map scene's camera
            var postProcessing = Object.FindObjectOfType<PostProcessing>();
            var blood = new ObservedBlood();
            postProcessing.blood = blood;

            postProcessing.blood.enabled = true;
            postProcessing.dof.enabled = true;
            Engine.Frame();
            Assert.True(PostEffect.blurCreated);
            Assert.True(blood.Material != null);
            Assert.Same(postProcessing.GetComponent<Camera>(), PostEffect.camera);

            postProcessing.blood.enabled = false;
            postProcessing.dof.enabled = false;
            Engine.Frame();
            Assert.False(PostEffect.blurCreated);
            Assert.True(blood.Material == null);

            postProcessing.blood.enabled = true;
            // With keepResources set, switching the effect off must leave its material in place.
            postProcessing.blood.keepResources = true;
            Engine.Frame();
            postProcessing.blood.enabled = false;
            Engine.Frame();
            Assert.True(blood.Material != null);

            // While PostProcessing is disabled, turning dof on must create nothing until the
            // component is enabled again.
            postProcessing.enabled = false;
            postProcessing.dof.enabled = true;
            Engine.Frame();
            Assert.False(PostEffect.blurCreated);
            postProcessing.enabled = true;
            Engine.Frame();
            Assert.True(PostEffect.blurCreated);
            Engine.Reset();
        }
    }
}
