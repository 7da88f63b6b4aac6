/*
 * Owns one asset from one bundle and the reference handles that share it. References waiting for
 * the asset are queued in mLoadTasks. The first load adds this loader to the bundle's references
 * and polls the bundle each tick until it finishes, then reads the asset and hands it to every
 * queued reference. Released references move to a pool for reuse, and CheckUnload gives back the
 * asset and the bundle once no reference is active.
 */
using System.Collections;
using System.Collections.Generic;
using IxneNo.Core;
using UnityEngine;

namespace DalleLio {
    internal class ResourceLoader {
		/// <summary>
		/// Three collections: mLoadTasks holds references waiting for the asset, mReferences holds
		/// those handed out and not yet released, and mFreeReferences holds released ones ready to
		/// be handed out again.
		/// </summary>
		protected List<ResourceReference> mLoadTasks = new List<ResourceReference>();
		protected List<ResourceReference> mReferences = new List<ResourceReference>();
		protected Stack<ResourceReference> mFreeReferences = new Stack<ResourceReference>();

        private Bundle mBundle;
		private Object mAsset;

		public eResourceStatus Status { get; protected set;}
		public eResourceType Type { get; protected set;}

		public string Name {
			get;
			protected set;
		}

		public IResourceReference AddReference()
		{
			// A pooled reference may still hold its earlier instance, which it reuses on its next
			// Load.
			ResourceReference reference = mFreeReferences.Count > 0 ? mFreeReferences.Pop() : ResourceReference.Create(this); 
			mReferences.Add(reference);
			return reference;
		}

		
		public void RemoveReference(ResourceReference reference)
		{
			if(this.mReferences.Contains(reference)) {
                this.mReferences.Remove(reference);
            }
			// The Contains checks make a repeated release harmless, since the reference is pooled
			// only once.
			if(!mFreeReferences.Contains(reference)) {
				this.mFreeReferences.Push(reference);
            }
			if(this.mLoadTasks.Contains(reference)){
                this.mLoadTasks.Remove(reference);
                GDebug.LogError("remove load task");
            }
		}
		
		
		private void UpdateStatus(eResourceStatus status)
		{
			if(status != this.Status)
			{
				Status = status;
				GDebug.Log("update asset loader status->" + Name + "->" + status);
				// Only the change into Loaded delivers the asset: every waiting reference is
				// served in queue order, and then the queue is emptied.
				if(Status == eResourceStatus.Loaded) {
					if(mLoadTasks.Count>0) {
						foreach(ResourceReference item in mLoadTasks) {
							item.OnResourceLoaded(mAsset);
						}
						mLoadTasks.Clear();
                    }
                }
			}
		}
		private void OnLoadComplete() {
            mAsset = mBundle.LoadAsset(Name, Type);
            UpdateStatus(eResourceStatus.Loaded);

            // The polling tick is removed only after the asset has been delivered.
            GContext.I.RemoveTick(OnLoading);
        }
        private void OnLoading(float deltaTime) {
            // A bundle in error ends the load too; the waiting references get no asset.
            if(mBundle.Loaded || mBundle.IsError) {
                OnLoadComplete();
            }
            else {
	            GDebug.Log("loading assset->" + Name + "->" + mBundle.Progress);
            }
        }
        public void LoadResource(ResourceReference reference)
		{
			// None starts the bundle load and queues the caller, Loading only queues it, and
			// Loaded answers at once with the stored asset.
			if(Status == eResourceStatus.None)
			{
				mLoadTasks.Add(reference);
                mBundle.AddReference(this);
                UpdateStatus(eResourceStatus.Loading);
                GContext.I.AddTick(OnLoading, 0.0f, 0);
			}
			else if(Status == eResourceStatus.Loading) {
				mLoadTasks.Add(reference);
			}
			else {
				reference.OnResourceLoaded(mAsset);
			}
		}
		public void CheckUnload() {
			// Skipped while any reference is active or a load is still running. Status is set
			// directly, so no queued callbacks fire, and the next LoadResource starts the bundle
			// load over again.
			if(mReferences.Count == 0 && this.Status == eResourceStatus.Loaded)
			{
				this.Status = eResourceStatus.None;
				foreach(ResourceReference reference in mFreeReferences) {
					reference.Unload();    
				}
                this.mBundle.UnloadAsset(mAsset,Type);
                this.mBundle.RemoveReference(this);
                this.mAsset = null;
            }
		}

        public static ResourceLoader Create(eResourceType type, string name,Bundle bundle)
		{
			ResourceLoader loader = new ResourceLoader();
			loader.Type = type;
			loader.Name = name;
            loader.mBundle = bundle;
			return loader;
		}
    }
}
