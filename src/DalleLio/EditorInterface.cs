/*
 * Loads assets straight from project paths through the editor's AssetDatabase, so it only works
 * inside the Unity editor; scene loading asks for the plain Object type.
 */
using System;

namespace DalleLio
{
    /// <summary>
    /// 编辑器下直接从工程目录加载资源
    /// </summary>
    public static class EditorInterface
    {
        public static UnityEngine.Object LoadAsset(string path, Type type)
        {
            return UnityEditor.AssetDatabase.LoadAssetAtPath(path, type);
        }

        public static UnityEngine.Object LoadSceneAsset(string path)
        {
            return UnityEditor.AssetDatabase.LoadAssetAtPath(path, typeof(UnityEngine.Object));
        }
    }
}
