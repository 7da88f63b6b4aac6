/*
 * Plays background music on one looping AudioSource and one-shot effects on a second source, both
 * on a GameObject that survives scene loads. Init must run before any play call, because the
 * sources are created there. Music references are replaced and released on each PlayMusic, while
 * sound references are cached and kept.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DalleLio
{
    /// <summary>
    /// 声音：背景音乐一个音源循环播放，音效共用一个音源
    /// </summary>
    public static class GSound
    {
        private static AudioSource mMusic;
        private static AudioSource mSound;
        private static IResourceReference mMusicRes;
        // 音效引用按资源缓存，加载过的再播放时直接回调
        private static Dictionary<string, IResourceReference> mSounds = new Dictionary<string, IResourceReference>();

        public static IEnumerator Init()
        {
            var go = new GameObject("GSound");
            Object.DontDestroyOnLoad(go);
            mMusic = go.AddComponent<AudioSource>();
            mMusic.loop = true;
            mSound = go.AddComponent<AudioSource>();
            yield break;
        }

        public static void PlayMusic(string resName, string resBundle)
        {
            // Released before the new reference is loaded, so only one music reference is held at
            // a time.
            if (mMusicRes != null) mMusicRes.Release();
            mMusicRes = GResource.CreateMusic(resName, resBundle);
            mMusicRes.Load(res =>
            {
                mMusic.clip = res as AudioClip;
                mMusic.Play();
            });
        }

        public static void PlaySceneSound(string resName, string resBundle)
        {
            IResourceReference res;
            // Keyed by resBundle alone; resName is used only when the reference is first created
            // for that bundle.
            if (!mSounds.TryGetValue(resBundle, out res))
            {
                res = GResource.CreateSound(resName, resBundle);
                mSounds.Add(resBundle, res);
            }
            res.Load(clip =>
            {
                // Unity's bool check on the component skips playback once the source has been
                // destroyed.
                if (mSound) mSound.PlayOneShot(clip as AudioClip);
            });
        }

        public static void PlayClickSound()
        {
            PlaySceneSound("Click", "Audio/Sound/Click");
        }
    }
}
