using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Facebook
{
    /// <summary>
    /// Graph API helpers: the picture address of a user or friend entry, and downloading it.
    /// </summary>
    public static class GraphUtil
    {
        /// <summary>
        /// picture → data → url of a Graph result or friend entry; null when it is missing.
        /// </summary>
        public static string DeserializePictureURL(object userObject)
        {
            object picture = Get(userObject, "picture");
            return Get(Get(picture, "data"), "url") as string;
        }

        static object Get(object dictionary, string key)
        {
            IDictionary<string, object> dict = dictionary as IDictionary<string, object>;
            object value;
            return dict != null && dict.TryGetValue(key, out value) ? value : null;
        }

        /// <summary>
        /// Downloads the image and calls back with its texture, or with null when the download fails.
        /// </summary>
        public static void LoadImgFromURL(string url, Action<Texture> callback)
        {
            Coroutiner.StartCoroutine(LoadImg(url, callback));
        }

        static IEnumerator LoadImg(string url, Action<Texture> callback)
        {
            if (string.IsNullOrEmpty(url))
            {
                callback(null);
                yield break;
            }
            WWW www = new WWW(url);
            yield return www;
            callback(string.IsNullOrEmpty(www.error) ? www.texture : null);
        }
    }
}
