/*
 * Loads a scene in two stages: first the scene's asset reference through GResource, then a
 * single-mode asynchronous scene switch run as a coroutine on Main.Instance, after which the
 * callback runs.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DalleLio
{
    /// <summary>
    /// 场景加载：先加载场景资源，再切换场景，完成后回调
    /// </summary>
    public static class GScene
    {
        private static IResourceReference mCurrent;

        public static void Init()
        {
            mCurrent = null;
        }

        public static void Load(string sceneName, string assetPath, Action callback)
        {
            // Captured before mCurrent is replaced, so the old scene's resources stay held until
            // the new scene has finished loading.
            var last = mCurrent;
            mCurrent = GResource.CreateScene(sceneName, assetPath);
            mCurrent.Load(res => Main.Instance.StartCoroutine(LoadScene(sceneName, last, callback)));
        }

        private static IEnumerator LoadScene(string sceneName, IResourceReference last, Action callback)
        {
            yield return SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Single);
            if (last != null) last.Release();
            if (callback != null) callback();
        }
    }
}
