/*
 * Static entry point for loading assets. Each Create call maps a bundle and asset name to one
 * shared ResourceLoader and hands out a new reference from it. Init must run first: it loads the
 * bundle manifest that Create uses to find bundles, and it registers Update as a tick that
 * periodically lets idle loaders unload. Sprite atlases are collected in a tag-keyed table, fed
 * either by AtlasRequest loads or by bundles under ui/atlas/ when they finish loading, and
 * GetSprite reads from that table.
 */
using System.Collections;
using System.Collections.Generic;
using IxneNo.Core;
using UnityEngine;
using UnityEngine.U2D;

namespace DalleLio {
	public class GResource {
        /// <summary>
        /// Holds an atlas reference for as long as it stays in mAtlasRequests; on load, the atlas
        /// is registered under its own tag.
        /// </summary>
        private class AtlasRequest {
            public string Tag { get; private set; }
            public IResourceReference Reference { get; private set; }
            public void Load(string tag) {
                Tag = tag;
                Reference = GResource.CreateAtlas(tag);
                Reference.Load(OnLoadComplete);
            }
            private void OnLoadComplete(Object o) {
                UnityEngine.U2D.SpriteAtlas atlas = o as UnityEngine.U2D.SpriteAtlas;
                if(atlas) {
                    GResource.AddAtlas(atlas);
                }
            }
        }
        /// <summary>
        /// Table entry for one atlas tag; the atlas object can be swapped while the entry stays the
        /// same.
        /// </summary>
        private class AtlasReference {
            public string Tag;
            public SpriteAtlas Atlas;
            public AtlasReference(SpriteAtlas atlas) {
                Tag = atlas.tag;
                UpdateAtlas(atlas);
            }
            public void UpdateAtlas(SpriteAtlas atlas) {
                Atlas = atlas;
            }
            public Sprite GetSprite(string name) {
                // Unity's null check also treats a destroyed atlas as missing, so that case
                // returns null too.
                return Atlas ? Atlas.GetSprite(name) : null;
            }
        }
		public static readonly float CheckUnloadInterval = 300.0f;
		private static BundleManifest mManifest = new BundleManifest();
		private static Dictionary<string, ResourceLoader> mResources = new Dictionary<string, ResourceLoader>();
        private static Dictionary<string, AtlasRequest> mAtlasRequests = new Dictionary<string, AtlasRequest>();
		private static Dictionary<string, AtlasReference> mAtlasReferences = new Dictionary<string, AtlasReference>();
        private static float mCheckUnloadTime;

		public static bool IsEditor {
			get {
				return mManifest.IsEditor;
            }
		}
		
		/// <summary>
		/// The key is bundle plus name, so CreatePrefab("Hero", "chars") and any later call with
		/// the same pair share one loader keyed "chars/Hero". An empty name uses the bundle alone
		/// as the key.
		/// </summary>
		private static IResourceReference Create(eResourceType type, string name,string bundle)
		{
			ResourceLoader loader = null;
            string bundlePath = bundle;
            if(!string.IsNullOrEmpty(name)) {
                bundlePath = bundle + "/" + name;
            }
			if(!mResources.TryGetValue(bundlePath,out loader)) {
                // The bundle is looked up only once per key, when the loader is first made.
                loader = ResourceLoader.Create(type,name,mManifest.GetMainBundle(bundle));
				mResources.Add(bundlePath, loader);
            }
			return loader.AddReference();
		}
		public static IEnumerator Init()
		{
            mCheckUnloadTime = 0.0f;
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneLoaded;
            UnityEngine.SceneManagement.SceneManager.sceneUnloaded += OnSceneUnloaded;
            GContext.I.AddTick(Update, 0.0f, 0);
            // Atlas loads wait for the manifest, since Create resolves their bundles through it.
            // In editor mode these two atlases are loaded explicitly; outside it, atlas bundles
            // register themselves when they complete.
            yield return mManifest.Load();
            if(IsEditor) {
	            LoadAtlas("Items");
	            LoadAtlas("Skills");
            }
		}
        private static void OnSceneLoaded(UnityEngine.SceneManagement.Scene scene,UnityEngine.SceneManagement.LoadSceneMode mode) {
            if(scene.name == "Scene-1001") {
                // Sets the timer 10 seconds short of the interval, so an unload pass runs about 10
                // seconds after this scene loads.
                mCheckUnloadTime = CheckUnloadInterval - 10.0f;
            }
        }
        private static void OnSceneUnloaded(UnityEngine.SceneManagement.Scene scene) {
        }
		public static void Update(float deltaTime) 
		{
            mCheckUnloadTime += deltaTime;
            // Every 300 seconds, each loader with no active references drops its asset, and then
            // Unity frees any assets nothing else points to.
            if(mCheckUnloadTime > CheckUnloadInterval) {
                mCheckUnloadTime = 0.0f;
                foreach(KeyValuePair<string, ResourceLoader> kv in mResources) {
                    kv.Value.CheckUnload();
                }
                Resources.UnloadUnusedAssets();
	            GDebug.LogWarning("UnloadUnusedAssets");
            }
        }
		public static IResourceReference CreateAudioMixer(string name,string bundle) {
			return Create(eResourceType.AudioMixer, name, bundle);
		}
		public static IResourceReference CreateSound(string name,string bundle) {
			return Create(eResourceType.SoundClip, name ,bundle);
		}
		public static IResourceReference CreateMusic(string name,string bundle) {
			return Create(eResourceType.MusicClip, name,bundle);
		}
		public static IResourceReference CreateAnimationClip(string name,string bundle)
		{
			return Create(eResourceType.AnimationClip,name,bundle);
		}
		public static IResourceReference CreateTexture(string name,string bundle)
		{
			return Create(eResourceType.Texture,name,bundle);
		}
		public static IResourceReference CreateMaterial(string name,string bundle)
		{
			return Create(eResourceType.Material,name,bundle);
		}
		public static IResourceReference CreateTextAsset(string name,string bundle)
		{
			return Create(eResourceType.TextAsset,name,bundle);
		}

		public static IResourceReference CreatePrefab(string name,string bundle)
		{
			return Create(eResourceType.Prefab,name,bundle);
		}
		public static IResourceReference CreateScene(string name,string bundle)
		{
			return Create(eResourceType.Scene,name,bundle);
		}
		
		private static IResourceReference CreateAtlas(string tag)
		{
			// For tag "Items" the bundle is "UI/Atlas/Items" and the asset is "Items". Outside
			// editor mode GetMainBundle lowercases the bundle, which matches the ui/atlas/ prefix
			// that Bundle checks.
			return Create(eResourceType.Atlas, tag, "UI/Atlas/" + tag);
		}
        private static void LoadAtlas(string tag) {
            // One request per tag; later calls for the same tag do nothing.
            if(!mAtlasRequests.ContainsKey(tag)) {
                AtlasRequest request = new AtlasRequest();
                request.Load(tag);
                mAtlasRequests.Add(tag, request);
            }
        }
		public static void AddAtlas(SpriteAtlas atlas) {
			AtlasReference reference;
			// Keyed by the atlas's own tag. An existing entry keeps its identity, and only its
			// atlas is swapped when a different object arrives.
			if(mAtlasReferences.TryGetValue(atlas.tag, out reference)) {
				if(reference.Atlas != atlas) {
					reference.UpdateAtlas(atlas);
                }
			}
			else {
				mAtlasReferences[atlas.tag] = new AtlasReference(atlas);
			}
		}

		/// <summary>
		/// Returns null when the tag was never registered, when the atlas is gone, or when the
		/// atlas lacks the sprite.
		/// </summary>
		public static Sprite GetSprite(string tag,string name) {
			AtlasReference reference;
			if(mAtlasReferences.TryGetValue(tag, out reference)) {
				return reference.GetSprite(name);
			}
			return null;
		}
	}
}
