/*
 * Represents one named sound that may have several numbered variations. Load starts one load per
 * variation, either synchronously from the local Resources folder or asynchronously from an asset
 * URL through ResourceManager. Each success adds to clips and raises Duration to the longest clip,
 * and each failure increments failedCount. LoadAsync polls every frame until successes plus
 * failures reach totalVariationsCount, then sets IsLoaded and calls onDone. GetRandom picks from
 * whatever has loaded.
 */
using Common.Debug;
using GameClient.Resources;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GameClient.Audio
{
    public class AudioClipHandle
    {
        public string name;
        public ResourceType type;
        public List<AudioClip> clips = new List<AudioClip>();
        public int totalVariationsCount;
        public float Duration;
        public bool IsLoaded;
        private int failedCount;

        public static string GetFullName(string name, ResourceType type, int index)
        {
            // An index of -1 selects the unsuffixed name. For example, ("shot", type, 2) resolves
            // the path for "shot_2", while ("shot", type, -1) resolves it for "shot".
            return ResourceUtility.GetAbsolutePathForResource(GameConfig.ConfigStorage.resourceUrl, (index >= 0) ? (name + "_" + index) : name, type, ResourceFormat.Sound);
        }

        public AudioClipHandle(string name, ResourceType type, int totalVariationsCountCount)
        {
            this.name = name;
            this.type = type;
            this.totalVariationsCount = totalVariationsCountCount;
        }

        public AudioClip GetRandom()
        {
            // This returns null while nothing has loaded yet or when every variation failed, so
            // callers must check the result.
            if(clips.Count == 0)
            {
                ClientMonitor.logger.Log(LogTag.Sound, "AudiClipHandle contains no clips: " + name);
                return null;
            }

            if(totalVariationsCount == 1)
            {
                return clips[0];
            }
            // Range with ints excludes the upper bound, so the pick is in 0..Count-1 and covers
            // only the variations that actually loaded.
            int nextClipId = UnityEngine.Random.Range(0, clips.Count);
            return clips[nextClipId];
        }

        public void Load()
        {
            if(string.IsNullOrEmpty(name))
            {
                return;
            }

            // Loading is skipped only when every variation is already in clips.
            if(clips.Count == totalVariationsCount)
            {
                return;
            }

            // failedCount is reset so LoadAsync's completion check counts only this round's
            // failures.
            failedCount = 0;
            // A single variation loads the plain name. Several variations load suffixed names: a
            // count of 3 loads name_0, name_1 and name_2.
            if(totalVariationsCount == 1)
            {
                LoadClip(name, -1);
            }
            else
            {
                for(int i = 0; i < totalVariationsCount; i++)
                {
                    LoadClip(name, i);
                }
            }
        }

        public IEnumerator LoadAsync(System.Action onDone)
        {
            // With a null onDone the coroutine ends at once and nothing is loaded.
            if(onDone != null)
            {
                Load();
                while(true)
                {
                    // Counting failures keeps a bad variation from stalling the loop. With 3
                    // variations, 2 loaded and 1 failed, 2+1>=3 finishes. IsLoaded is set here
                    // even if all of them failed, so GetRandom can still return null afterwards.
                    if(clips.Count + failedCount >= totalVariationsCount)
                    {
                        ClientMonitor.logger.Log(LogTag.Sound, string.Format("Clip loaded async '{0}': {1} of {2}", name, clips.Count, totalVariationsCount));
                        IsLoaded = true;
                        onDone();
                        break;
                    }
                    ClientMonitor.logger.Log(LogTag.Sound, string.Format("... keep on loading Clip '{0}': {1} of {2} clips", name, clips.Count, totalVariationsCount));
                    yield return new WaitForEndOfFrame();
                }
            }
        }

        private void LoadClip(string clipName, int index)
        {
            if(AudioClipStore.LoadFromLocalResources)
            {
                // Builds a Resources path such as content\<type>\<sound format>\name, with _index
                // appended below for numbered variations.
                string localClipName = "content\\" + ResourceUtility.ResourceTypeToString(type) + "\\" + ResourceUtility.ResourceFormatToString(ResourceFormat.Sound) + "\\" + clipName;
                if(index >= 0)
                {
                    localClipName += "_" + index;
                }

                AudioClip localClip = UnityEngine.Resources.Load<AudioClip>(localClipName);
                if(localClip != null)
                {
                    ClientMonitor.logger.Log(LogTag.Sound, string.Format("Adding sound from local Resources '{0}'...", localClipName));
                    // Loads the sample data now rather than on first play.
                    localClip.LoadAudioData();
                    // Duration tracks the longest variation and stays 0 until one has loaded.
                    Duration = UnityEngine.Mathf.Max(Duration, localClip.length);
                    clips.Add(localClip);
                    IsLoaded = true;
                }
                else
                {
                    string log = "Could not load audio Clip from local Resources! File: " + localClipName;
                    ClientMonitor.logger.Error(LogTag.Sound, log);
                    failedCount++;
                }
            }
            else
            {
                string clipUrl = GetFullName(clipName, type, index);
                ClientMonitor.logger.Trace(LogTag.Sound, string.Format("Adding sound from url '{0}'...", clipUrl));
                // The remote path finishes later in this callback. Only the first asset of the
                // loaded bundle is used.
                System.Action<string, UnityEngine.Object[]> onAssetsLoad = (url, assets) =>
                {
                    AudioClip clip = assets[0] as AudioClip;
                    if(clip != null)
                    {
                        ClientMonitor.logger.Trace(LogTag.Sound, string.Format("...added sound from url '{0}'.", url));
                        Duration = UnityEngine.Mathf.Max(Duration, clip.length);
                        IsLoaded = true;
                        clips.Add(clip);
                    }
                    else
                    {
                        string log = "Could not load audio Clip! File: " + url + ". Use Asset Exporter for building valid AssetBundle!";
                        ClientMonitor.logger.Error(LogTag.Sound, log);
                        failedCount++;
                    }
                };
                GameClient.Resources.ResourceManager.LoadAssets(clipUrl, ResourceLoader.Flags.DontExtractAssets, onAssetsLoad, 0);
            }
        }
    }
}
