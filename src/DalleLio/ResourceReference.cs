/*
 * A handle on one loader's asset, holding a single pending callback. Load either answers at once
 * from the object it already holds, or asks the loader once and waits for OnResourceLoaded.
 * Release hides the instance but keeps it, so when the loader hands this pooled handle out again,
 * the same instance comes back. Unload, called from the loader's CheckUnload, finally destroys it.
 */
using IxneNo.Core;
using UnityEngine;

namespace DalleLio {
	internal class ResourceReference : IResourceReference {
		private ResourceLoader mLoader;
		private ResLoadedHandler mLoadedHandler;

		public eResourceType Type { get; protected set;}
		public eResourceStatus Status { get; protected set;}
		public string Name {
			get {
				return mLoader == null ? null : mLoader.Name;
			}
		}
		
		public Object Reference { get; private set; }

		public static ResourceReference Create(ResourceLoader loader)
		{
			ResourceReference reference = new ResourceReference();
			reference.mLoader = loader;
			reference.Type = loader.Type;
			reference.Status = eResourceStatus.None;
			return reference;
		}
		
		private void LoadResource() {
			// Unity's null check treats a destroyed instance as absent, which triggers a fresh
			// load.
			if(Reference) {
				if(mLoadedHandler != null) {
					mLoadedHandler(Reference);
				}
			}
			else {
				// The status guard keeps a second Load during loading from queueing this handle
				// twice; only the latest handler is called.
				if(Status != eResourceStatus.Loading) {
					Status = eResourceStatus.Loading;
					mLoader.LoadResource(this);
				}
			}
		}
		public void OnResourceLoaded(Object res)
		{
            Status = eResourceStatus.Loaded;
            Reference = res;
            // Scene handlers are called even when res is null.
            if(Type == eResourceType.Scene) {
                if(mLoadedHandler != null) {
                    mLoadedHandler(res);
                }
            }
            else {
                if(res) {
                    if(mLoader.Type == eResourceType.Prefab) {
                        // Each prefab reference gets its own copy, with or without a callback,
                        // kept across scene loads; the loader keeps the shared source asset.
                        Reference = Object.Instantiate(res);
                        // Keeps the source name instead of the "(Clone)" suffix that Instantiate
                        // adds.
                        Reference.name = res.name;
                        Object.DontDestroyOnLoad(Reference);
                    }
                    if(mLoadedHandler != null) {
                        mLoadedHandler(Reference);
                    }
                }
            }
		}
		public void Unload() {
            if(Reference is GameObject) {
                // Only GameObjects are destroyed here; other assets belong to the loader.
                Object.Destroy(Reference);
            }    
			Reference = null;
            mLoadedHandler = null;
        }
		public void Release() {
			GameObject go = Reference as GameObject;
			if(go) {
				go.SetActive(false);
				go.transform.SetParent(null);
			}
            mLoadedHandler = null;
			// Released while loading, it leaves the loader's waiting list, so a reuse asks again.
			if(Status == eResourceStatus.Loading) {
				Status = eResourceStatus.None;
			}
			mLoader.RemoveReference(this);
		}
		public void Load(ResLoadedHandler handler) {
			mLoadedHandler = handler;
			LoadResource();
		}
	}
}
