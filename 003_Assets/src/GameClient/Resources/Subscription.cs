/*
 * Links one caller's callback to a ResourceLoader; after CallCallback or Unsubscribe, Loading is
 * false, so the loader skips and prunes it.
 */
using System;

namespace GameClient.Resources {
    public class Subscription {
        private object callback;
        private ResourceLoader loader;

        public bool Loading { get; private set; }

        public Subscription(ResourceLoader loader, object callback) {
            this.Loading = true;
            this.loader = loader;
            this.callback = callback;
        }

        public void Unsubscribe() {
            this.Loading = false;
            this.loader = null;
        }

        public void CallCallback<T>(string url, T resource) {
            if (this.callback != null) {
                (this.callback as Action<string, T>).Invoke(url, resource);
                this.callback = null;
            }
            this.Loading = false;
        }

        public float AbsoluteProgress() {
            if (this.loader == null) {
                return 0f;
            }
            return this.loader.AbsoluteProgress();
        }

        public float LoadingWeight() {
            if (this.loader == null) {
                return 0f;
            }
            return this.loader.AbsoluteWeight();
        }

        public float Progress() {
            if (this.loader == null) {
                // Once detached, it reports full progress but zero weight.
                return 1f;
            }
            return this.loader.Progress();
        }
    }
}
