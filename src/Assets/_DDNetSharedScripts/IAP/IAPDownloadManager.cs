/*
 * Loads in-app purchase images as textures, first from bundled Resources, then from a local disk
 * cache folder, and last by downloading from the content server. GetIAP returns a promise at once
 * and settles it from whichever source answers, while GetPreview only adds a ".preview" suffix to
 * the id first. Downloaded images that decode are written to the cache so later calls read them
 * from disk. Start creates the cache folder, and the ClearCache context menu command empties it.
 */
using System;
using UnifiedIO;
using BestHTTP;

namespace Assets._DDNetSharedScripts.IAP
{
	public class IAPDownloadManager : zfMonoBehaviourSingleton<IAPDownloadManager>
	{
		private string piccache = "iapcache";

		[UnityEngine.ContextMenu("ClearCache")]
		private void ClearCache()
		{
			Directory.DeleteContents(piccache);
		}
		
		private void Start () 
		{
			Directory.Create (piccache);
		}

	    public Promises.Promise<UnityEngine.Texture2D> GetPreview(string id)
	    {
	        id = id + ".preview";
	        return GetIAP(id);
	    }

		public Promises.Promise<UnityEngine.Texture2D> GetIAP(string id)
		{
			// The URL is content base + game prefix + "-iap/" + id, so GetPreview("sword") fetches
			// ".../<prefix>-iap/sword.preview.png".
			var baseurl = WebServiceHelper._.BaseUrlContent + ddNetIdentityManager.Instance.GamePrefix + "-iap/";

			Promises.Deferred<UnityEngine.Texture2D> def = new Promises.Deferred<UnityEngine.Texture2D> ();

			// This is registered before any branch settles the promise, so unused assets are
			// unloaded after success and failure alike.
			def.Always (() => {
				UnityEngine.Resources.UnloadUnusedAssets();
			});

			if (UnityEngine.Resources.Load<UnityEngine.Texture2D> (id) != null) {
				def.Resolve(UnityEngine.Resources.Load<UnityEngine.Texture2D> (id));
			}
			else {

				// The extension is added only after the Resources lookup, which uses the bare
				// name. The cache file and the URL both use the .png name.
				if (!id.EndsWith(".png")) {
					id += ".png";
				}

				if (File.Exists (piccache + "/" + id)) {
					global::_GarvoVoLibs.Db.Log("File exixts: " + id, this);
					var bytesRaw = File.ReadBytes (piccache + "/" + id);
                    var tex = new UnityEngine.Texture2D (256, 256, UnityEngine.TextureFormat.RGBA32, true);
					if (tex.LoadImage (bytesRaw)) {
						def.Resolve (tex);
					} else {
						def.Reject ();
					}
				} else {
					var resUri = new Uri (baseurl + id);

					global::_GarvoVoLibs.Db.Log("Try to download iapcontent: " + resUri, this);
					var request = new HTTPRequest (resUri, (req, resp) =>
					{
						UnityEngine.Debug.Log("Requeststate: " + req.State);
						switch (req.State)
						{
							case HTTPRequestStates.Finished:
								if (resp.IsSuccess)
								{
                                    UnityEngine.Texture2D tex = new UnityEngine.Texture2D(256, 256, UnityEngine.TextureFormat.RGBA32, true);
									if (tex.LoadImage(resp.Data))
									{
									    // The data is cached only after it decodes. A failed write
									    // is just logged, and the texture is still resolved.
									    try
									    {
                                            File.WriteBytes(piccache + "/" + id, resp.Data);
									    }
									    catch (Exception exception)
									    {
									        global::_GarvoVoLibs.Db.LogException("WriteBytes Exception", exception, this);
									    }
										def.Resolve(tex);
									}
									else
									{
										def.Reject();
									}
								}
								else
								{
									def.Reject();
								}
								break;

							// The request finished with an unexpected error. The request's Exception property may contain more info about the error.
							case HTTPRequestStates.Error:
							// The request aborted, initiated by the user.
							case HTTPRequestStates.Aborted:
							// Connecting to the server is timed out.
							case HTTPRequestStates.ConnectionTimedOut:
							// The request didn't finished in the given time.
							case HTTPRequestStates.TimedOut:
								// These failure states reject the promise. A finished request with
								// a non-success status is rejected above.
								def.Reject();
								break;
						}
					});
						
					request.Send();

				}
			}
			return def.Promise ();
		}
	}
}
