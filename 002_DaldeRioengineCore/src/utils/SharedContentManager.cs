using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;


namespace DaldeRio.engineCore.utils
{
    /// <summary>
    /// A shared content manager which amortizes the cost of loading assets
    /// across multiple users of the content.
    /// 
    /// By loading common assets into a shared content manager, you can prevent
    /// them from being loaded twice, which would waste memory and slow down
    /// loading.
    /// 
    /// The biggest complication for this technique is that when you Unload from
    /// a shared content manager, you must take care to only dispose assets once
    /// they are no longer needed. To manage this, we hold a reference count for
    /// each asset in the shared content manager, and write to the console
    /// each asset that is disposed.
    /// 
    /// When Load is called on the SharedContentManager it checks to see
    /// whether a cached asset exists by comparing the assetName. If the asset is
    /// not cached, it is loaded from the disk and added to the cache; in both
    /// cases its reference counter is increased.
    /// 
    /// When Unload is called the reference counter for the cached asset is
    /// decreased. If the counter is 0 and the asset is disposable, the asset is
    /// disposed and removed from the cache. A non-disposable asset is never
    /// removed from the cache.
    /// </summary>
    public class SharedContentManager : ContentManager
    {	

        #region
        //Class for the shared content manager.
        //Responsible for tracking the number of references for each loaded Asset.
        private class CommonContentManager : ContentManager
        {
            //Dictionary of all the loaded assets.
            //The key is the name of the asset.
            //the value is the ReferencedAsset object
            private readonly Dictionary<string, ReferencedAsset> references
                = new Dictionary<string, ReferencedAsset>();

            public CommonContentManager(IServiceProvider serviceProvider,
                            string rootDirectory)
                : base(serviceProvider, rootDirectory)
            {

            }

            //Overridden load method.
            //Keeps track of the number of references and loads change accordingly.
            public override T Load<T>(string assetName)
            {
                // The cache key is only the asset name, so loading the same name with a different
                // T returns the first object and the cast below can fail.
                ReferencedAsset referencedAsset;

                //If the asset has not been loaded before we will load it.
                if (!references.TryGetValue(assetName, out referencedAsset))
                {
                    referencedAsset = new ReferencedAsset();
                    // The null callback keeps the base content manager's own disposable tracking
                    // from owning the asset, so only this reference count decides when it is
                    // disposed.
                    referencedAsset.Asset = ReadAsset<T>(assetName, null);
                    references.Add(assetName, referencedAsset);
                }

                //One more container is using the asset.
                referencedAsset.References++;

                return (T)referencedAsset.Asset;
            }


            //Unload overload to keep track of the references the shared content manager has.
            //This method checks the referencedAsset->References value to determine on whether to unload it.
            public void Unload(SharedContentManager container)
            {
                // Each name is counted once per Load call, so a container that loaded an asset
                // twice releases it twice here.
                foreach (string assetName in container.loadedAssets)
                {
                    if (references.ContainsKey(assetName))
                    {
                        ReferencedAsset referenceToAsset = references[assetName];
                        //One less container is using the asset.
                        referenceToAsset.References--;

                        //If there are 0 containers with the asset reference we will unload it.
                        if ((referenceToAsset.References == 0) && (referenceToAsset.Asset is IDisposable))
                        {
                            System.Console.WriteLine("Unload {0}", assetName);

                            (referenceToAsset.Asset as IDisposable).Dispose();
                            references.Remove(assetName);

                        }

                    }
                }
            }

            //Internal class to manage a reference count on each
            //instance of every Asset
            private class ReferencedAsset
            {
                public object Asset;
                public int References = 0;
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// All instances share one static cache, and only the first one's service provider and root
        /// directory are used to build it.
        /// </summary>
        public SharedContentManager(IServiceProvider serviceProvider, string rootDirectory)
            : base(serviceProvider, rootDirectory)
        {
            //All the work is done in the EnsureSharedInitialized method
            EnsureSharedInitialized(serviceProvider, rootDirectory);
            //Create our list of loaded assets that this SharedContentManager
            //uses
            loadedAssets = new List<string>();
        }

        //Check to see if we have instantiated our shared CommonContentManager
        private static void EnsureSharedInitialized(IServiceProvider serviceProvider, string rootDirectory)
        {
            if (Common == null)
            {
                Common = new CommonContentManager(serviceProvider, rootDirectory);
            }
        }
        #endregion

        #region Data
        //The shared content manager that will be used.
        private static CommonContentManager Common;

        //List of assets that we are currently referencing
        private List<string> loadedAssets;

        #endregion

        #region Methods

        //Override the common Load method
        //Adds the assetName to the CommonContentManagers
        //dictionary of asset names
        public override T Load<T>(string assetName)
        {
            // Every call is recorded, including repeated names, so the counts in the shared cache
            // stay matched on Unload.
            loadedAssets.Add(assetName);
            return Common.Load<T>(assetName);
        }

        //Called to Unload a SharedContentManager
        public override void Unload()
        {
            //Check to see if the shared content manager unloaded this instance
            if (loadedAssets == null)
                throw new ObjectDisposedException(typeof(SharedContentManager).Name);

            //Pass off the unloading to the CommonContentManager
            Common.Unload(this);
            // Clearing the list stops a second Unload from releasing the same references again.
            loadedAssets.Clear();
            base.Unload();
        }

        #endregion
    }
}
