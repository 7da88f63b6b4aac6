/*
 * Finds and loads asset bundles. BundleManifest keeps one Bundle per URL under a root path chosen
 * by Load: a raw asset folder in editor mode, otherwise a per-platform folder under persistent
 * data whose manifest bundle lists each bundle's dependencies. A Bundle counts its references. The
 * first reference starts a coroutine that references and awaits the dependencies, then downloads
 * the bundle with one retry; the last one released after completion unloads it and releases the
 * dependencies. In editor mode, assets are read straight from files instead.
 */
using System.Collections;
using System.Collections.Generic;
using IxneNo.Core;
using UnityEngine;
using UnityEngine.Networking;

namespace DalleLio {
	internal class BundleManifest {
		/// <summary>
		/// Cache keyed by full URL and shared by main bundles and dependencies, so each bundle
		/// exists as a single instance.
		/// </summary>
		Dictionary<string,Bundle> mBundles = new Dictionary<string, Bundle>();
        private AssetBundleManifest mManifest;

        public bool IsEditor { get; private set; }
        public string Path { get; private set; }

        public Bundle GetMainBundle(string bundle)
        {
	        // Outside editor mode bundle names are lowercased, so "UI/Atlas/Items" becomes Path +
	        // "/ui/atlas/items".
	        if (IsEditor) {
		        return GetEditorBundle(Path + "/" + bundle);
	        }
	        return GetBundle(Path + "/" + bundle.ToLower());
        }
        
        private Bundle GetEditorBundle(string url)
        {
            Bundle bundle = null;
            if(!mBundles.TryGetValue(url, out bundle)) {
	            bundle = Bundle.Create(this, url);
	            mBundles.Add(url, bundle);
            }
            return bundle;
        }
        
        public Bundle GetBundle(string url) {
            Bundle bundle = null;
            if(!mBundles.TryGetValue(url, out bundle)) {
	            bundle = Bundle.Create(this, url);
	            mBundles.Add(url, bundle);
            }
            return bundle;
        }

		public string[] GetAllDependencies(string assetBundleName) {
			return mManifest.GetAllDependencies(assetBundleName);
		}
		public IEnumerator Load() {
			// Must finish before GetMainBundle is used, because that method needs IsEditor and
			// Path.
			IsEditor = GApp.UseEditorResource;
			if (IsEditor) {
				Path = "Assets/RawResources";
				yield return new WaitForEndOfFrame();
				yield break;
			}
			string platform = "Android";
			if(Main.Instance.ResPlatform == Main.eResPlatform.IOS) {
				platform = "IPhone";
			}
			else if(Main.Instance.ResPlatform == Main.eResPlatform.Windows) {
				platform = "Windows";
			}
			Path = Application.persistentDataPath + "/" + platform;
			if (Application.platform == RuntimePlatform.Android)
			{
				// The persistent data folder is a plain folder, read through a file URL.
				Path = "file://" + Path;
			}
			// The manifest bundle is named after the platform folder, so it is read from
			// Path/platform/platform, for example ".../Android/Android".
			UnityWebRequest request = UnityWebRequestAssetBundle.GetAssetBundle(Path + "/" +platform);
			yield return request.SendWebRequest();
			if (request.result == UnityWebRequest.Result.Success)
			{
				AssetBundle bundle = DownloadHandlerAssetBundle.GetContent(request);
				mManifest = bundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
				// Unload(false) frees the bundle file but keeps the manifest object that was just
				// loaded from it.
				bundle.Unload(false);
			}
			else
			{
				GDebug.LogError("manifest load failed: " + request.error);
			}
			request.Dispose();
		}
    }

	internal class Bundle {
        public enum eLoadStatus:int {
            None,
            Loading,
            Complete,
            RetryLoad,
            Error,
        }

        private BundleManifest mManifest;
		/// <summary>
		/// The holders are ResourceLoaders and the Bundles that depend on this one.
		/// </summary>
		private List<object> mReferences = new List<object>();
		private AssetBundle mAssetBundle;
        private Bundle[] mDependencies;
		private eLoadStatus mStatus;

		public string Url { get; private set; }
        public string Path { get; private set; }
        public int ReferenceCount {
            get {
                return mReferences.Count;
            }
        }
		public bool IsError {
			get {
				return mStatus == eLoadStatus.Error;
			}
		}
		public bool Loaded {
			get {
				return mStatus == eLoadStatus.Complete;
			}
		}
        public float Progress { get; private set; }
        /// <summary>
        /// Used only in editor mode, where the asset file is named by the bundle URL; types not
        /// listed get no extension.
        /// </summary>
        private string GetExtension(eResourceType type)
		{
            if(type == eResourceType.Prefab) {
                return ".prefab";
            }
            else if(type == eResourceType.Scene) {
                return ".unity";
            }
            else if(type== eResourceType.TextAsset) {
                return ".json";
            }
            else if(type == eResourceType.Atlas) {
                return ".spriteatlas";
            }
            else if(type == eResourceType.SoundClip) {
                return ".wav";
            }
            else if(type == eResourceType.MusicClip) {
                return ".mp3";
            }
            else if(type == eResourceType.AudioMixer) {
                return ".mixer";
            }
            return "";
        }
        public void UnloadAsset(Object asset,eResourceType type) {
            if(asset) {
	            // Editor-mode assets are project files and are left alone; otherwise the asset is
	            // destroyed outright, with asset destruction allowed.
	            if (mManifest.IsEditor) return;
	            GDebug.Log("destroying asset " + asset.name);
	            Object.DestroyImmediate(asset, true);
            }
        }
        public Object LoadAsset(string name, eResourceType type) {
	        if (mManifest.IsEditor) {
		        // In editor mode the name is not used: the URL plus its extension names the file,
		        // for example Assets/RawResources/UI/Atlas/Items.spriteatlas.
		        string url = Url + GetExtension(type);
		        if(type == eResourceType.Scene) {
			        return EditorInterface.LoadSceneAsset(url);
		        }
		        else {
			        return EditorInterface.LoadAsset(url, typeof(Object));
		        }
	        }
	        else {
		        if (mAssetBundle != null) {
			        // Scenes are not loaded as assets here, so they always get null.
			        if (type != eResourceType.Scene) {
				        return mAssetBundle.LoadAsset(name);
			        }
		        }
		        return null;
	        }
        }

        public static Bundle Create(BundleManifest manifest, string url)
		{
            Bundle bundle = new Bundle();
			// Path is the URL relative to the root, which is the form the manifest uses for
			// dependency names.
			bundle.Path = url.Replace(manifest.Path + "/", "");
			bundle.Url = url;
            bundle.mStatus = eLoadStatus.None;
            bundle.mManifest = manifest;

			if (!manifest.IsEditor) {
				// Dependencies are resolved through GetBundle, so a bundle shared by several
				// others is one object. An empty name is logged and leaves a null slot, which
				// later loops skip.
				string[] dependencies = manifest.GetAllDependencies(bundle.Path);
				if (dependencies != null) {
					int count = dependencies.Length;
					if (count > 0) {
						string urlPrefix = manifest.Path + "/";
						bundle.mDependencies = new Bundle[count];
						for (int i = 0; i < count; i++) {
							string name = dependencies[i];
							if (string.IsNullOrEmpty(name)) {
								GDebug.LogError(bundle.Path + "第" + i + "个依赖项为空");
								continue;
							}

							bundle.mDependencies[i] = manifest.GetBundle(urlPrefix + name);
						}
					}
				}
			}
            return bundle;
		}


        private void UpdateLoadStatus(eLoadStatus status)
		{
			if(status != mStatus) {
				mStatus = status;
				GDebug.Log("update bundle status->" + Path + "->" + status);
				if(mStatus == eLoadStatus.Complete) {
					// When a bundle under ui/atlas/ completes, its atlas is registered, named by
					// the last path segment: "ui/atlas/items" loads "items". The check is
					// case-sensitive, so it matches only the lowercased paths used outside editor
					// mode.
					if(Path.StartsWith("ui/atlas/")) {
						UnityEngine.U2D.SpriteAtlas atlas = mAssetBundle.LoadAsset<UnityEngine.U2D.SpriteAtlas>(System.IO.Path.GetFileName(Path));
						if(atlas) {
							GResource.AddAtlas(atlas);
						}
					}
				}
			}
		}

		public void AddReference(object o){
			mReferences.Add(o);	
			// Only the first reference on an idle bundle starts loading; later ones are only
			// counted.
			if(this.mStatus == eLoadStatus.None) {
				UpdateLoadStatus(eLoadStatus.Loading);
				Main.Instance.StartCoroutine(StartLoad());
			}
        }
        public void RemoveReference(object o)
		{
			mReferences.Remove(o);
			// Unloading happens only after a completed load. The dependencies are released first,
			// then the bundle is unloaded along with every object loaded from it.
			if(mStatus == eLoadStatus.Complete && mReferences.Count == 0) {
                mStatus = eLoadStatus.None;
                if(mDependencies!=null) {
                    int count = this.mDependencies.Length;
                    if(count > 0) {
                        for(int i = 0;i < count;i++) {
                            Bundle bundle = mDependencies[i];
                            if(bundle!=null) {
                                bundle.RemoveReference(this);
                            }
                        }
                    }
                }    
				if(mAssetBundle != null) {
					mAssetBundle.Unload(true);
					mAssetBundle = null;    
                }
			}
		}
		private IEnumerator StartLoad() {
			Progress = 0.0f;
            if(this.mManifest.IsEditor) {
                yield return new WaitForEndOfFrame();
                this.Progress = 1.0f;
                UpdateLoadStatus(eLoadStatus.Complete);
            }
            else {
                // Referencing each dependency starts its load. All of them are started before any
                // is awaited, so they load side by side.
                if(mDependencies!=null) {
                    int count = this.mDependencies.Length;
                    if(count > 0) {
                        for(int i = 0;i < count;i++) {
                            Bundle bundle = mDependencies[i];
                            if(bundle!=null) {
                                bundle.AddReference(this);
                            }
                        }

	                    for (int i = 0; i < count; i++) {
		                    Bundle bundle = mDependencies[i];
		                    // A dependency in error does not stop this bundle from loading.
		                    while(bundle != null && bundle.mStatus != eLoadStatus.Complete && bundle.mStatus != eLoadStatus.Error) {
			                    yield return new WaitForEndOfFrame();
		                    }
		                    yield return new WaitForEndOfFrame();
	                    }
                    }
                }
                int tryLoadCount = 0;
                // Because of the pre-increment, the body runs for counts 1 and 2. That gives at
                // most two downloads, one second apart after a failure.
                while(++tryLoadCount < 3) {
                    yield return Load();
                    if(this.mStatus == eLoadStatus.Complete) {
                        break;
                    }
                    if(mStatus == eLoadStatus.RetryLoad) {
                        UpdateLoadStatus(eLoadStatus.Loading);
                        yield return new WaitForSeconds(1.0f);
                    }
                }
                // The last failed attempt was put back to Loading, so anything short of Complete is
                // an error.
                if (mStatus != eLoadStatus.Complete) {
                    UpdateLoadStatus(eLoadStatus.Error);
                }
            }
        }
		private IEnumerator Load() {
			UnityWebRequest request = UnityWebRequestAssetBundle.GetAssetBundle(Url);
			yield return request.SendWebRequest();
			// The loop runs until a result is recorded, so each pass ends in Complete, RetryLoad or
			// another frame.
			while(this.mStatus == eLoadStatus.Loading) {
				this.Progress = request.downloadProgress;
                if (request.result == UnityWebRequest.Result.Success) {
                    mAssetBundle = DownloadHandlerAssetBundle.GetContent(request);
                    if(mAssetBundle != null) {
                        // A successful request that yields a null bundle also counts as a failed
                        // attempt.
                        UpdateLoadStatus(eLoadStatus.Complete);
                    }
                    else {
                        UpdateLoadStatus(eLoadStatus.RetryLoad);
                    }
                }
                else if (request.result == UnityWebRequest.Result.InProgress) {
                    yield return new WaitForEndOfFrame();
                }
                else {
                    GDebug.LogError(Url + "->" + request.result + ":" + request.error);
                    UpdateLoadStatus(eLoadStatus.RetryLoad);
                }
			}
			request.Dispose();
		}
	}
}
