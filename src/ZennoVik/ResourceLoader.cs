/*
 * Loads, caches and unloads NGUI atlases, texture materials, audio clips, particle prefabs and
 * SpriteStudio animation prefabs, taking each from Resources or, through AssetBundleLoader, from
 * an asset bundle, as the ResourceInformation entry from ResourceInformationList specifies. Each
 * of the five caches is a dictionary keyed by ResourceInformation.key and paired with a ready-flag
 * dictionary: a Prepare method writes false before it starts loading, and the completed load
 * stores the object and writes true. IsReady methods start preparation on their first call and
 * report the flag, and the atlas, texture and play coroutines poll them every 0.01 seconds before
 * they touch their target. Unload methods drop the cache entry and the flag so the next request
 * loads again, then call Resources.UnloadUnusedAssets. Sounds play through named AudioSources
 * obtained from the Root component, and hasPreparePlay marks a source as busy while its clip is
 * still loading or waiting.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using ZennoVik.Component;
using Texture = ZennoVik.Component.Texture;

namespace ZennoVik
{
  /// <summary>
  /// Lives on the GameObject named "Root", which the instance getter finds; the dictionaries are
  /// built in the constructor, so they exist however the component was added.
  /// </summary>
  public class ResourceLoader : MonoBehaviour
  {

    #region 参照されるリソース情報管理用変数
    /// <summary>
    /// Singleton backing field, filled on the first read of instance. Because the getter compares
    /// it with Unity's overloaded ==, a destroyed instance reads as null and the next read attaches
    /// the component to Root again.
    /// </summary>
    static ResourceLoader _instance;
    public int loadAssetBundleCount;
    public LoadImageMode loadImageMode;
    /// <summary>
    /// Set by the instance getter from the Root component on the same object; atlas parenting and
    /// every AudioSource lookup go through it.
    /// </summary>
    public ZennoVik.Component.Root root;
    /// <summary>
    /// The dictionaries are created here so they exist before any Unity message or public call.
    /// hasPreparePlay is seeded with false for BGM, SE and Voice so isPlaying can index those names
    /// before the first Play; a custom source name gets its entry when PlayCoroutine first runs for
    /// it.
    /// </summary>
    public ResourceLoader()
    {
      isReadyAtlases = new Dictionary<string, bool>();
      isReadyTextures = new Dictionary<string, bool>();
      isReadyAudioClips = new Dictionary<string, bool>();
      isReadyParticles = new Dictionary<string, bool>();
      isReadyAnimations = new Dictionary<string, bool>();
      atlasRemoveProtections = new Dictionary<string, bool>();
      textureRemoveProtections = new Dictionary<string, bool>();
      atlases = new Dictionary<string, UIAtlas>();
      materials = new Dictionary<string, Material>();
      audioClips = new Dictionary<string, AudioClip>();
      audioSources = new Dictionary<string, AudioSource>();
      particles = new Dictionary<string, GameObject>();
      animations = new Dictionary<string, GameObject>();
      hasPreparePlay = new Dictionary<string, bool>{
        { ResourceInformation.AudioClipType.BGM.ToString(), false },
        { ResourceInformation.AudioClipType.SE.ToString(), false },
        { ResourceInformation.AudioClipType.Voice.ToString(), false }
      };
    }
    /// <summary>
    /// Needs an active GameObject named "Root" when first read, since GameObject.Find returns only
    /// active objects; the component comes from AddComponentOnce on that object and root is read
    /// from the same object.
    /// </summary>
    public static ResourceLoader instance
    {
      get
      {
        // Root はあらゆるシーン・スクリプトから独立した存在
        // 事前にAtlasやTexture、AudioClipをロードしておけるようにしている
        if (null == _instance)
        {
          GameObject singleton = GameObject.Find("Root");
          _instance = singleton.AddComponentOnce<ResourceLoader>();
          _instance.root = singleton.GetComponent<ZennoVik.Component.Root>();
        }
        return _instance;
      }
      // Assignments from inside the class are accepted and discarded, so _instance is set only by
      // the getter.
      private set { }
    }
    #endregion 参照されるリソース情報管理用変数

    #region LoadImageメソッド
    /// <summary>
    /// 指定したデフォルトのAtlas(またはTexture)からSpriteを設定するメソッド
    /// </summary>
    public void LoadImage(string name, string spriteName, string atlasName)
    {
      // The LoadImage overloads that take a sprite name go to the atlas path; a string atlasName
      // is resolved as an Atlas entry by name, and a string name is resolved to a GameObject with
      // GameObject.Find.
      LoadImageFromAtlas(name, spriteName, atlasName);
    }

    public void LoadImage(GameObject gameObject, string spriteName, string atlasName)
    {
      LoadImageFromAtlas(gameObject, spriteName, atlasName);
    }

    public void LoadImage(string name, string spriteName, ResourceInformation ri)
    {
      LoadImageFromAtlas(name, spriteName, ri);
    }

    public void LoadImage(GameObject gameObject, string spriteName, ResourceInformation ri)
    {
      LoadImageFromAtlas(gameObject, spriteName, ri);
    }
    #endregion
    #region LoadImageFromAtlasメソッド
    public void LoadImageFromAtlas(string name, string spriteName, string atlasName)
    {
      // GameObject.Find returns null when no active object matches the name or path, and the
      // GameObject overload then returns without doing anything.
      LoadImageFromAtlas(GameObject.Find(name), spriteName, atlasName);
    }

    public void LoadImageFromAtlas(GameObject gameObject, string spriteName, string atlasName)
    {
      // Resolves atlasName to its Atlas entry in ResourceInformationList before any loading
      // starts.
      LoadImageFromAtlas(gameObject, spriteName, ResourceInformationList.instance.Find(ResourceInformation.ResourceType.Atlas, atlasName));
    }

    public void LoadImageFromAtlas(string name, string spriteName, ResourceInformation ri)
    {
      LoadImageFromAtlas(GameObject.Find(name), spriteName, ri);
    }

    /// <summary>
    /// The work is handed to a coroutine so the call returns at once; the sprite is set later, when
    /// the atlas is ready, and a null target starts nothing.
    /// </summary>
    public void LoadImageFromAtlas(GameObject gameObject, string spriteName, ResourceInformation ri)
    {
      if (null == gameObject)
      {
        return;
      }
      StartCoroutine(LoadImageFromAtlasCoroutine(gameObject, spriteName, ri));
    }

    /// <summary>
    /// Polls IsReadyAtlas every 0.01 seconds; the first poll runs inside StartCoroutine and starts
    /// PrepareAtlas when the key is unknown, so callers need no separate prepare step. A Resource
    /// atlas is ready within that first poll, an AssetBundle atlas once its callback has run.
    /// </summary>
    IEnumerator LoadImageFromAtlasCoroutine(GameObject go, string spriteName, ResourceInformation resourceInformation)
    {
      while (!IsReadyAtlas(resourceInformation))
      {
        yield return new WaitForSeconds(0.01f);
      }
      // Checked only after the wait, so a target without UISprite still has its atlas loaded
      // before the error is logged and nothing is assigned.
      UISprite sprite = go.GetComponent<UISprite>();
      if (null == sprite)
      {
        Debug.LogError("GameObject does not contain UISprite.");
        yield break;
      }

      // spriteName が存在しなければ spriteName.locale で指定した画像を読み込む
      if (null == atlases[resourceInformation.key].GetSprite(spriteName))
      {
        // Example: if "title" is not in the atlas, the name becomes "title." followed by the
        // current locale's name, and that name is used from here on whether or not it exists.
        spriteName = "{0}.{1}".Sprintf(spriteName, I18N.currentLocale.ToString());
      }
      // Outside the editor a missing sprite gives no message; in both cases the atlas and the name
      // are still assigned below.
      if (null == atlases[resourceInformation.key].GetSprite(spriteName) && Application.isEditor)
      {
        Debug.LogWarning("Could not find sprite \"{0}\" in \"{1}\".".Sprintf(spriteName, resourceInformation.name));
      }

      // NGUIアトラスを設定する前にBoxColliderを計算しておく必要がある
      // Rebuild BoxCollider
      ZennoVik.Component.Image image = go.GetComponent<ZennoVik.Component.Image>();
      if (null != image)
      {
        // autoResizeBoxCollider is turned on only when the object has neither a 3D nor a 2D
        // collider and the Image's boxColliderSize is zero or one, both treated alike; an explicit
        // size such as (200, 80) leaves it off.
        if (!(go.HasComponent<BoxCollider>() || go.HasComponent<BoxCollider2D>()))
        {
          if ((Vector2)image.boxColliderSize == Vector2.zero || (Vector2)image.boxColliderSize == Vector2.one)
          {
            sprite.autoResizeBoxCollider = true;
          }
        }
      }

      sprite.atlas = atlases[resourceInformation.key];
      sprite.spriteName = spriteName;
      if (null != image)
      {
        // Marks the Image for a sorting update and as loaded; onCompleteLoadImage is called once
        // and then cleared, so a later load on the same Image does not call it again unless it is
        // set anew.
        image.updateSorting = true;
        image.hasLoadImage = true;
        if (image.onCompleteLoadImage != null)
        {
          image.onCompleteLoadImage();
          image.onCompleteLoadImage = null;
        }
      }

      // The target must have a parent transform; for a root-level object this line throws and the
      // coroutine stops here, after the sprite has already been set.
      GameObject parent = go.transform.parent.gameObject;
      // A parent Panel that is not a Container gets its own collider refitted around the newly
      // sized sprite, but only while the Panel's boxColliderSize is still zero or one.
      if (parent.HasComponent<Panel>() && !parent.HasComponent<Container>())
      {
        if ((Vector2)parent.GetComponent<Panel>().boxColliderSize == Vector2.zero || (Vector2)parent.GetComponent<Panel>().boxColliderSize == Vector2.one)
        {
          if (parent.HasComponent<BoxCollider>())
          {
            // UpdateWidgetCollider refits the collider to the widgets under the panel; the center
            // is then put back to the Panel's boxColliderCenter and the new size is stored in
            // boxColliderSize. A fit to 300 by 120 stores (300, 120), so later loads under this
            // panel fail the zero-or-one test and skip the refit.
            NGUITools.UpdateWidgetCollider(parent.GetComponent<BoxCollider>(), true);
            parent.GetComponent<BoxCollider>().center = Vector3.zero;
            parent.GetComponent<BoxCollider>().center = parent.GetComponent<Panel>().boxColliderCenter;
            parent.GetComponent<Panel>().boxColliderSize = parent.GetComponent<BoxCollider>().size;
          }
          else if (parent.HasComponent<BoxCollider2D>())
          {
            // Same refit for a 2D collider, with offset taking the role of center.
            NGUITools.UpdateWidgetCollider(parent.GetComponent<BoxCollider2D>(), true);
            parent.GetComponent<BoxCollider2D>().offset = Vector2.zero;
            parent.GetComponent<BoxCollider2D>().offset = parent.GetComponent<Panel>().boxColliderCenter;
            parent.GetComponent<Panel>().boxColliderSize = parent.GetComponent<BoxCollider2D>().size;
          }
        }
      }

      // Called after each completed atlas image load; Unity then frees assets that no object
      // references any more.
      Resources.UnloadUnusedAssets();
      yield break;
    }
    #endregion

    #region UIAtlasを管理する変数・メソッド
    delegate void SetAtlasToGameObject(ResourceInformation resourceInformation, GameObject go, GameObject atlas);

    /// <summary>
    /// Ready flags have three states: no key means never requested or unloaded, false means a load
    /// is running, true means the object is in its cache. Prepare methods test for the key, not its
    /// value, so calling Prepare again for a pending key starts no second load.
    /// </summary>
    Dictionary<string, bool> isReadyAtlases;
    Dictionary<string, bool> isReadyTextures;
    Dictionary<string, bool> isReadyAudioClips;
    Dictionary<string, bool> isReadyParticles;
    Dictionary<string, bool> isReadyAnimations;
    /// <summary>
    /// Unload protection for atlases and textures: true makes the Unload method keep the entry, a
    /// missing key or false lets it go. The flag outlives unloading and is cleared only by setting
    /// it to false.
    /// </summary>
    Dictionary<string, bool> atlasRemoveProtections;
    Dictionary<string, bool> textureRemoveProtections;

    /// <summary>
    /// Stops at the first name that is not ready, so names after it are not prepared by this call;
    /// an empty list returns true.
    /// </summary>
    public bool IsReadyAtlases(List<string> atlasNames)
    {
      return IsReadyAtlases(atlasNames.ToArray());
    }

    public bool IsReadyAtlases(string[] atlasNames)
    {
      foreach (string atlasName in atlasNames)
      {
        if (!IsReadyAtlas(atlasName))
        {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// A null or empty name counts as ready, so optional atlas names can be passed without
    /// filtering.
    /// </summary>
    public bool IsReadyAtlas(string atlasName)
    {
      if (string.IsNullOrEmpty(atlasName))
      {
        return true;
      }
      return IsReadyAtlas(ResourceInformationList.instance.Find(ResourceInformation.ResourceType.Atlas, atlasName));
    }

    /// <summary>
    /// A cached atlas is ready at once. For an unknown key PrepareAtlas starts here; a Resource
    /// atlas is loaded inside that call, so this same call can already return true, while an
    /// AssetBundle atlas returns false until its callback sets the flag.
    /// </summary>
    public bool IsReadyAtlas(ResourceInformation ri)
    {
      if (atlases.ContainsKey(ri.key))
      {
        return true;
      }
      if (!isReadyAtlases.ContainsKey(ri.key))
      {
        PrepareAtlas(ri);
      }
      return (isReadyAtlases.ContainsKey(ri.key) && isReadyAtlases[ri.key]);
    }

    /// <summary>
    /// Starts loading each name ahead of use; names already loaded or pending are skipped inside
    /// PrepareAtlas.
    /// </summary>
    public void PrepareAtlases(List<string> atlasNameList)
    {
      PrepareAtlases(atlasNameList.ToArray());
    }
    
    public void PrepareAtlases(string[] atlasNameList)
    {
      foreach (string atlasName in atlasNameList)
      {
        PrepareAtlas(atlasName);
      }
    }
    
    public void PrepareAtlas(string atlasName)
    {
      ResourceInformation ri = ResourceInformationList.instance.Find(ResourceInformation.ResourceType.Atlas, atlasName);
      PrepareAtlas(ri);
    }

    public void PrepareAtlas(ResourceInformation ri)
    {
      // ロード済みのものはなにもしない
      if (atlases.ContainsKey(ri.key))
      {
        return;
      }
      // 準備中のものはなにもしない
      if (isReadyAtlases.ContainsKey(ri.key))
      {
        return;
      }

      // The pending flag is written before the load starts, so IsReadyAtlas calls made while a
      // bundle loads return false without starting a second load.
      isReadyAtlases[ri.key] = false;
      // Run by AssetBundleLoader with the loaded bundle: the main asset is instantiated, its
      // UIAtlas cached and renamed with "/" turned into "@" (so "ui/common" becomes "ui@common"),
      // and it is parented under the root's atlas container before the flag turns true.
      // UnloadAtlas finds the copy again by that "@" name.
      OnCompleteLoadAssetBundleDelegate onCompleteLoadAssetBundleDelegate = delegate(ResourceInformation resourceInformation, GameObject go, AssetBundle assetBundle)
      {
        GameObject atlas_go = Instantiate(assetBundle.mainAsset) as GameObject;
        atlases[ri.key] = atlas_go.GetComponent<UIAtlas>();
        atlases[ri.key].name = ri.name.Replace("/", "@");
        atlases[ri.key].transform.parent = root.FindAtlasContainer().transform;
        isReadyAtlases[ri.key] = true;
        // Clears only the delegate's own parameter; the bundle itself is not unloaded here.
        assetBundle = null;
        Resources.UnloadUnusedAssets();
      };
      switch (ri.loadType)
      {
        case ResourceInformation.LoadType.AssetBundle:
          // Null is passed as the target because an atlas is shared and not attached to any
          // particular object.
          StartCoroutine(AssetBundleLoader.instance.LoadFromAssetBundle(ri, null, onCompleteLoadAssetBundleDelegate));
          break;
        case ResourceInformation.LoadType.Resource:
          if (!atlases.ContainsKey(ri.key))
          {
            // Resource atlases are loaded, instantiated, parented and marked ready synchronously
            // within this call.
            GameObject atlas_go = Instantiate<GameObject>(Resources.Load<GameObject>(ri.relativePath));
            atlases[ri.key] = atlas_go.GetComponent<UIAtlas>();
            atlases[ri.key].name = ri.name.Replace("/", "@");
            atlases[ri.key].transform.parent = root.FindAtlasContainer().transform;
            isReadyAtlases[ri.key] = true;
          }
          break;
      }
    }

    /// <summary>
    /// Instantiated atlases by key; a key here means the atlas is loaded, which IsReadyAtlas and
    /// PrepareAtlas check before the flags, and LoadImageFromAtlasCoroutine reads the atlas from
    /// here.
    /// </summary>
    Dictionary<string, UIAtlas> atlases;

    public void UnloadAtlasByName(string name)
    {
      UnloadAtlas(ResourceInformationList.instance.Find(ResourceInformation.ResourceType.Atlas, name));
    }

    /// <summary>
    /// Looks the entry up by key alone, without a resource type; UnloadAtlasAll passes each cached
    /// key through here.
    /// </summary>
    public void UnloadAtlasByKey(string key)
    {
      UnloadAtlas(ResourceInformationList.instance.Find(key));
    }

    public void UnloadAtlasByNames(string[] names)
    {
      foreach (string name in names)
      {
        UnloadAtlasByName(name);
      }
    }

    public void UnloadAtlasByNames(List<string> names)
    {
      UnloadAtlasByNames(names.ToArray());
    }

    public void UnloadAtlasByKeys(string[] keys)
    {
      foreach (string key in keys)
      {
        UnloadAtlasByKey(key);
      }
    }

    public void UnloadAtlasByKeys(List<string> keys)
    {
      UnloadAtlasByKeys(keys.ToArray());
    }

    /// <summary>
    /// A null entry is ignored. For an unprotected key the scene copy is destroyed, its
    /// spriteMaterial reference cleared and the key removed from the cache and the flags, so the
    /// next IsReadyAtlas or LoadImage loads it again. A protected key keeps all of this, yet unused
    /// assets are still released.
    /// </summary>
    public void UnloadAtlas(ResourceInformation ri)
    {
      if (ri == null)
      {
        return;
      }
      if (!atlasRemoveProtections.ContainsKey(ri.key) || !atlasRemoveProtections[ri.key])
      {
        // The copy is looked up by the path "Root/Camera/Atlases/" plus the name with "/" turned
        // into "@", the same name PrepareAtlas gives it.
        if (null != GameObject.Find("Root/Camera/Atlases/{0}".Sprintf(ri.name.Replace("/", "@"))))
        {
          Destroy(GameObject.Find("Root/Camera/Atlases/{0}".Sprintf(ri.name.Replace("/", "@"))));
        }
        if (atlases.ContainsKey(ri.key))
        {
          if (null != atlases[ri.key].spriteMaterial)
          {
            atlases[ri.key].spriteMaterial = null;
          }
          atlases[ri.key] = null;
          atlases.Remove(ri.key);
        }
        if (isReadyAtlases.ContainsKey(ri.key))
        {
          isReadyAtlases.Remove(ri.key);
        }
      }
      Resources.UnloadUnusedAssets();
    }

    public void UnloadAtlasAll()
    {
      // Keys are copied into an array first because unloading removes entries from atlases, and
      // changing a Dictionary while enumerating its Keys throws InvalidOperationException.
      string[] keys = new string[atlases.Count];
      int index = 0;
      foreach (string key in atlases.Keys)
      {
        keys[index++] = key;
      }
      foreach (string key in keys)
      {
        // Protected atlases survive this loop, so atlases can still hold entries afterwards.
        UnloadAtlasByKey(key);
      }
    }

    public void SetAtlasRemoveProtectionByNames(string[] names, bool protect)
    {
      foreach (string name in names)
      {
        SetAtlasRemoveProtectionByName(name, protect);
      }
    }
    public void SetAtlasRemoveProtectionByNames(List<string> names, bool protect)
    {
      SetAtlasRemoveProtectionByNames(names.ToArray(), protect);
    }
    public void SetAtlasRemoveProtectionByKeys(string[] keys, bool protect)
    {
      foreach (string key in keys)
      {
        SetAtlasRemoveProtectionByKey(key, protect);
      }
    }
    public void SetAtlasRemoveProtectionByName(string name, bool protect)
    {
      SetAtlasRemoveProtection(ResourceInformationList.instance.Find(ResourceInformation.ResourceType.Atlas, name), protect);
    }

    public void SetAtlasRemoveProtectionByKey(string key, bool protect)
    {
      SetAtlasRemoveProtection(ResourceInformationList.instance.Find(key), protect);
    }

    /// <summary>
    /// ri must not be null; the flag can be set before the atlas is loaded and is read only by
    /// UnloadAtlas.
    /// </summary>
    public void SetAtlasRemoveProtection(ResourceInformation ri, bool protect)
    {
      atlasRemoveProtections[ri.key] = protect;
    }
    #endregion

    #region UITextureを管理する変数・メソッド
    delegate void SetTextureToGameObject(ResourceInformation resourceInformation, GameObject go, Material material);

    /// <summary>
    /// One Material per texture key, built around the loaded texture and its mask; each UITexture
    /// loaded from the same key is handed this same Material object.
    /// </summary>
    Dictionary<string, Material> materials;

    /// <summary>
    /// 指定したパスにある画像から作成したTextureをUnlit/Transparent Colored ShaderでロードしたマテリアルをGameObjectにアタッチするメソッド
    /// </summary>
    public void LoadImage(string name, string texturePath)
    {
      // The LoadImage overloads without a sprite name take a texture path, resolved as a Texture
      // entry; the byte[] overloads go to the binary path, which bypasses the cache.
      LoadImageFromTexture(name, texturePath);
    }

    public void LoadImage(GameObject gameObject, string texturePath)
    {
      LoadImageFromTexture(gameObject, texturePath);
    }

    public void LoadImage(string name, ResourceInformation ri)
    {
      LoadImageFromTexture(name, ri);
    }

    public void LoadImage(GameObject gameObject, ResourceInformation ri)
    {
      LoadImageFromTexture(gameObject, ri);
    }

    /// <summary>
    /// バイナリデータから作成したTextureをGameObjectにアタッチするメソッド
    /// </summary>
    public void LoadImage(string name, byte[] binary)
    {
      LoadImageFromBinary(name, binary);
    }
    
    public void LoadImage(GameObject gameObject, byte[] binary)
    {
      LoadImageFromBinary(gameObject, binary);
    }
    
    public void LoadImageFromTexture(string name, string texturePath)
    {
      LoadImageFromTexture(GameObject.Find(name), texturePath);
    }

    public void LoadImageFromTexture(GameObject gameObject, string texturePath)
    {
      LoadImageFromTexture(gameObject, ResourceInformationList.instance.Find(ResourceInformation.ResourceType.Texture, texturePath));
    }

    public void LoadImageFromTexture(string name, ResourceInformation ri)
    {
      LoadImageFromTexture(GameObject.Find(name), ri);
    }

    public void LoadImageFromURL(GameObject gameObject, string url)
    {
      // Started even for a null target; the coroutine checks the target itself.
      StartCoroutine(LoadImageFromURLCoroutine(gameObject, url));
    }

    public void LoadImageFromURL(string name, string url)
    {
      LoadImageFromURL(GameObject.Find(name), url);
    }
    
    public void LoadImageFromTexture2D(GameObject gameObject, Texture2D texture2D)
    {
      StartCoroutine(LoadImageFromTexture2DCoroutine(gameObject, texture2D));
    }

    public void LoadImageFromTexture2D(string name, Texture2D texture2D)
    {
      LoadImageFromTexture2D(GameObject.Find(name), texture2D);
    }
    
    public void LoadImageFromTexture(GameObject gameObject, ResourceInformation ri)
    {
      if (null == gameObject)
      {
        return;
      }
      // As on the atlas path, a null target starts nothing and the material is assigned later in a
      // coroutine, once it is ready.
      StartCoroutine(LoadImageFromTextureCoroutine(gameObject, ri));
    }
    IEnumerator LoadImageFromTextureCoroutine(GameObject go, ResourceInformation ri)
    {
      // The first poll prepares the texture when its key is unknown; a Resource texture is ready
      // within that poll.
      while (!IsReadyTexture(ri))
      {
        yield return new WaitForSeconds(0.01f);
      }
      // Checked only after the wait, so the texture is loaded even when the target turns out to
      // lack UITexture.
      UITexture t = go.GetComponent<UITexture>();
      if (null == t)
      {
        Debug.LogError("GameObject does not contain UITexture.");
        yield break;
      }
      // This is the cached Material for the key, not a copy, so the shader and _TextureSize set
      // below change it for every UITexture already using this key and for later loads.
      Material material = materials[ri.key];
      // materialUsageCountMap counts uses per Material instance ID: the entry starts at 0 and is
      // raised once per completed load below, so two targets loaded from one key give 2.
      if (!ZennoVik.Component.Texture.materialUsageCountMap.ContainsKey(material.GetInstanceID()))
      {
        ZennoVik.Component.Texture.materialUsageCountMap[material.GetInstanceID()] = 0;
      }

      // An Image with its own shader replaces the material's shader; _TextureSize comes from the
      // Texture component's textureSize when present, otherwise from the main texture's pixel
      // size, so a 512 by 256 texture gives (512, 256, 0, 0).
      if (go.HasComponent<ZennoVik.Component.Image>() && null != go.GetComponent<ZennoVik.Component.Image>().shader)
      {
        Vector4 textureSize;
        if (go.HasComponent<ZennoVik.Component.Texture>())
        {
          textureSize = new Vector4(go.GetComponent<ZennoVik.Component.Texture>().textureSize.x, go.GetComponent<ZennoVik.Component.Texture>().textureSize.y, 0, 0);
        }
        else
        {
          textureSize = new Vector4(material.GetTexture("_MainTex").width, material.GetTexture("_MainTex").height, 0, 0);
        }
        material.shader = go.GetComponent<ZennoVik.Component.Image>().shader;
        material.SetVector("_TextureSize", textureSize);
      }

      ZennoVik.Component.Texture.materialUsageCountMap[material.GetInstanceID()]++;

      // Rebuild BoxCollider
      ZennoVik.Component.Image image = go.GetComponent<ZennoVik.Component.Image>();
      if (null != image)
      {
        if (!(go.HasComponent<BoxCollider>() || go.HasComponent<BoxCollider2D>()))
        {
          if ((Vector2)image.boxColliderSize == Vector2.zero || (Vector2)image.boxColliderSize == Vector2.one)
          {
            t.autoResizeBoxCollider = true;
          }
        }
      }
      
      t.material = material;
      isReadyTextures[ri.key] = true;
      if (null != image)
      {
        image.updateSorting = true;
        image.hasLoadImage = true;
        if (image.onCompleteLoadImage != null)
        {
          image.onCompleteLoadImage();
          image.onCompleteLoadImage = null;
        }
      }
      material = null;
      Resources.UnloadUnusedAssets();
      yield break;
    }

    /// <summary>
    /// バイナリデータから作成したテクスチャをアタッチする
    /// </summary>
    public void LoadImageFromBinary(string name, byte[] binary)
    {
      GameObject go = GameObject.Find(name);
      LoadImageFromBinary(go, binary);
    }
    /// <summary>
    /// Works synchronously and outside the cache: the bytes are decoded into a new texture for this
    /// target alone, nothing is stored in materials, and no ready flag or usage count is touched.
    /// </summary>
    public void LoadImageFromBinary(GameObject go, byte[] binary)
    {
      if (null == go)
      {
        return;
      }
      var t = go.GetComponent<UITexture>();
      if (null == t)
      {
        Debug.LogError("GameObject does not contain UITexture.");
        return;
      }
      // Starts as a 1 by 1 RGBA32 texture without mipmaps; Texture2D.LoadImage replaces its size
      // and pixels with those of the decoded PNG or JPG data.
      var texture = new Texture2D(1, 1, TextureFormat.RGBA32, false);
      texture.LoadImage(binary);

      // Rebuild BoxCollider
      ZennoVik.Component.Image image = go.GetComponent<ZennoVik.Component.Image>();
      if (null != image)
      {
        if (!(go.HasComponent<BoxCollider>() || go.HasComponent<BoxCollider2D>()))
        {
          if ((Vector2)image.boxColliderSize == Vector2.zero || (Vector2)image.boxColliderSize == Vector2.one)
          {
            t.autoResizeBoxCollider = true;
          }
        }
      }

      t.mainTexture = texture;
      // The LuminanceColored shader is chosen when the target's Texture component sets
      // colorOverrideLuminance; otherwise "Unlit/Transparent Colored", the shader PrepareTexture
      // uses for unmasked textures.
      if (go.HasComponent<ZennoVik.Component.Texture>() && go.GetComponent<ZennoVik.Component.Texture>().colorOverrideLuminance)
      {
        t.shader = Shader.Find("ZennoVik/LuminanceColored");
      }
      else
      {
        t.shader = Shader.Find("Unlit/Transparent Colored");
      }

      if (null != image)
      {
        image.updateSorting = true;
        image.hasLoadImage = true;
        if (image.onCompleteLoadImage != null)
        {
          image.onCompleteLoadImage();
          image.onCompleteLoadImage = null;
        }
      }
      // Clears only the local references; the texture stays alive through t.mainTexture.
      texture = null;
      binary = null;
    }

    /// <summary>
    /// Downloads the image each time, with no cache. On a network error it only logs and leaves the
    /// target unchanged. The target is checked again after the download, as it may be destroyed
    /// while the download is in flight.
    /// </summary>
    IEnumerator LoadImageFromURLCoroutine(GameObject go, string url)
    {
      if (null == go)
      {
        yield break;
      }
      WWW www = new WWW(url);
      yield return www;
      if (!string.IsNullOrEmpty(www.error))
      {
        Debug.LogError(www.error);
        www.Dispose();
        yield break;
      }
      if (null == go)
      {
        www.Dispose();
        yield break;
      }
      UITexture t = go.GetComponent<UITexture>();
      if (null == t)
      {
        Debug.LogError("GameObject does not contain UITexture.");
        www.Dispose();
        yield break;
      }

      ZennoVik.Component.Image image = go.GetComponent<ZennoVik.Component.Image>();
      if (null != image)
      {
        if (!(go.HasComponent<BoxCollider>() || go.HasComponent<BoxCollider2D>()))
        {
          if ((Vector2)image.boxColliderSize == Vector2.zero || (Vector2)image.boxColliderSize == Vector2.one)
          {
            t.autoResizeBoxCollider = true;
          }
        }
      }

      t.mainTexture = www.texture;
      www.Dispose();
      if (go.HasComponent<ZennoVik.Component.Texture>() && go.GetComponent<ZennoVik.Component.Texture>().colorOverrideLuminance)
      {
        t.shader = Shader.Find("ZennoVik/LuminanceColored");
      }
      else
      {
        t.shader = Shader.Find("Unlit/Transparent Colored");
      }

      if (null != image)
      {
        image.updateSorting = true;
        image.hasLoadImage = true;
        if (image.onCompleteLoadImage != null)
        {
          image.onCompleteLoadImage();
          image.onCompleteLoadImage = null;
        }
      }
      yield break;
    }
    /// <summary>
    /// Assigns a caller-owned Texture2D with the same collider, shader and Image steps as the URL
    /// path; nothing here yields before the end, so StartCoroutine runs it to completion within the
    /// call.
    /// </summary>
    IEnumerator LoadImageFromTexture2DCoroutine(GameObject go, Texture2D texture2D)
    {
      if (null == go)
      {
        yield break;
      }
      UITexture t = go.GetComponent<UITexture>();
      if (null == t)
      {
        Debug.LogError("GameObject does not contain UITexture.");
        yield break;
      }
      ZennoVik.Component.Image image = go.GetComponent<ZennoVik.Component.Image>();
      if (null != image)
      {
        if (!(go.HasComponent<BoxCollider>() || go.HasComponent<BoxCollider2D>()))
        {
          if ((Vector2)image.boxColliderSize == Vector2.zero || (Vector2)image.boxColliderSize == Vector2.one)
          {
            t.autoResizeBoxCollider = true;
          }
        }
      }
      t.mainTexture = texture2D;
      if (go.HasComponent<ZennoVik.Component.Texture>() && go.GetComponent<ZennoVik.Component.Texture>().colorOverrideLuminance)
      {
        t.shader = Shader.Find("ZennoVik/LuminanceColored");
      }
      else
      {
        t.shader = Shader.Find("Unlit/Transparent Colored");
      }
      if (null != image)
      {
        image.updateSorting = true;
        image.hasLoadImage = true;
        if (image.onCompleteLoadImage != null)
        {
          image.onCompleteLoadImage();
          image.onCompleteLoadImage = null;
        }
      }
      yield break;
    }
    public bool IsReadyTextures(List<string> textureNames)
    {
      return IsReadyTextures(textureNames.ToArray());
    }

    /// <summary>
    /// Stops at the first texture that is not ready, so later names are not prepared by this call;
    /// an empty list returns true.
    /// </summary>
    public bool IsReadyTextures(string[] textureNames)
    {
      foreach (string textureName in textureNames)
      {
        if (!IsReadyTexture(textureName))
        {
          return false;
        }
      }
      return true;
    }

    public bool IsReadyTexture(string textureName)
    {
      // A null or empty name counts as ready.
      if (string.IsNullOrEmpty(textureName))
      {
        return true;
      }
      return IsReadyTexture(ResourceInformationList.instance.Find(ResourceInformation.ResourceType.Texture, textureName));
    }

    /// <summary>
    /// Same scheme as for atlases: cached means ready, an unknown key starts PrepareTexture here,
    /// and a Resource texture is ready before this call returns.
    /// </summary>
    public bool IsReadyTexture(ResourceInformation ri)
    {
      if (materials.ContainsKey(ri.key))
      {
        return true;
      }
      if (!isReadyTextures.ContainsKey(ri.key))
      {
        PrepareTexture(ri);
      }
      return (isReadyTextures.ContainsKey(ri.key) && isReadyTextures[ri.key]);
    }

    public void PrepareTextures(List<string> textureNames)
    {
      PrepareTextures(textureNames.ToArray());
    }

    public void PrepareTextures(string[] textureNames)
    {
      foreach (string textureName in textureNames)
      {
        PrepareTexture(textureName);
      }
    }

    public void PrepareTexture(string textureName)
    {
      ResourceInformation ri = ResourceInformationList.instance.Find(ResourceInformation.ResourceType.Texture, textureName);
      PrepareTexture(ri);
    }

    public void PrepareTexture(ResourceInformation ri)
    {
      // ロード済みのものはなにもしない
      if (materials.ContainsKey(ri.key))
      {
        return;
      }
      // 準備中のものはなにもしない
      if (isReadyTextures.ContainsKey(ri.key))
      {
        return;
      }

      // Marked pending before the load starts, so repeated IsReadyTexture polls start no second
      // load.
      isReadyTextures[ri.key] = false;
      // The bundle callback loads the texture by the main asset's name and, for hasMask entries, a
      // second texture with ".mask" appended, so "bg" pairs with "bg.mask". A new Material with
      // the chosen shader takes the texture, and the mask is set only when it was found and the
      // shader has a _MaskTex property.
      OnCompleteLoadAssetBundleDelegate onCompleteLoadAssetBundleDelegate = delegate(ResourceInformation resourceInformation, GameObject go, AssetBundle assetBundle)
      {
        UnityEngine.Object mainAsset = assetBundle.mainAsset;
        Material material;
        UnityEngine.Texture texture = null;
        UnityEngine.Texture texture_mask = null;
        // hasMask entries use the "ZennoVik/AlphaChannelMask" shader, all others
        // "Unlit/Transparent Colored".
        string shader = ri.hasMask ? "ZennoVik/AlphaChannelMask" : "Unlit/Transparent Colored";
        texture = assetBundle.LoadAsset(mainAsset.name, typeof(UnityEngine.Texture)) as UnityEngine.Texture;
        if (ri.hasMask)
        {
          texture_mask = assetBundle.LoadAsset(mainAsset.name + ".mask", typeof(UnityEngine.Texture)) as UnityEngine.Texture;
        }
        material = new Material(Shader.Find(shader));
        material.mainTexture = texture;
        if (ri.hasMask && null != texture_mask && material.HasProperty("_MaskTex"))
        {
          material.SetTexture("_MaskTex", texture_mask);
        }
        materials[resourceInformation.key] = material;
        isReadyTextures[resourceInformation.key] = true;
        assetBundle = null;
        Resources.UnloadUnusedAssets();
      };
      switch (ri.loadType)
      {
        case ResourceInformation.LoadType.AssetBundle:
          StartCoroutine(AssetBundleLoader.instance.LoadFromAssetBundle(ri, null, onCompleteLoadAssetBundleDelegate));
          break;
        case ResourceInformation.LoadType.Resource:
          if (!materials.ContainsKey(ri.key))
          {
            UnityEngine.Texture texture = null;
            UnityEngine.Texture texture_mask = null;
            string shader = ri.hasMask ? "ZennoVik/AlphaChannelMask" : "Unlit/Transparent Colored";
            texture = Resources.Load<UnityEngine.Texture>(ri.relativePath);
            if (ri.hasMask)
            {
              // The Resource path follows the same rule on the relative path: "textures/bg" pairs
              // with "textures/bg.mask".
              texture_mask = Resources.Load<UnityEngine.Texture>(ri.relativePath + ".mask");
            }
            Material material = new Material(Shader.Find(shader));
            material.mainTexture = texture;
            if (ri.hasMask && null != texture_mask && material.HasProperty("_MaskTex"))
            {
              material.SetTexture("_MaskTex", texture_mask);
            }
            materials[ri.key] = material;
            // Resource textures are ready synchronously, before PrepareTexture returns.
            isReadyTextures[ri.key] = true;
          }
          break;
      }
    }

    public void UnloadTextureByKey(string key)
    {
      UnloadTexture(ResourceInformationList.instance.Find(key));
    }

    public void UnloadTextureByName(string name)
    {
      UnloadTexture(ResourceInformationList.instance.Find(ResourceInformation.ResourceType.Texture, name));
    }

    /// <summary>
    /// Drops only the cached Material and the flag for an unprotected key; UITextures already
    /// holding that Material keep showing it, and the next load builds a new Material.
    /// </summary>
    public void UnloadTexture(ResourceInformation ri)
    {
      if (ri == null)
      {
        return;
      }
      if (!textureRemoveProtections.ContainsKey(ri.key) || !textureRemoveProtections[ri.key])
      {
        if (materials.ContainsKey(ri.key))
        {
          materials[ri.key] = null;
          materials.Remove(ri.key);
        }
        if (isReadyTextures.ContainsKey(ri.key))
        {
          isReadyTextures.Remove(ri.key);
        }
      }
      Resources.UnloadUnusedAssets();
    }

    public void UnloadTextureAll()
    {
      // Keys are copied first because UnloadTexture removes entries from materials while this
      // loops.
      string[] keys = new string[materials.Count];
      int index = 0;
      foreach (string key in materials.Keys)
      {
        keys[index++] = key;
      }
      foreach (string key in keys)
      {
        UnloadTextureByKey(key);
      }
    }

    public void SetTextureRemoveProtectionByNames(string[] names, bool protect)
    {
      foreach (string name in names)
      {
        SetTextureRemoveProtectionByName(name, protect);
      }
    }
    public void SetTextureRemoveProtectionByNames(List<string> names, bool protect)
    {
      SetTextureRemoveProtectionByNames(names.ToArray(), protect);
    }
    public void SetTextureRemoveProtectionByKeys(string[] keys, bool protect)
    {
      foreach (string key in keys)
      {
        SetTextureRemoveProtectionByKey(key, protect);
      }
    }
    public void SetTextureRemoveProtectionByName(string name, bool protect)
    {
      SetTextureRemoveProtection(ResourceInformationList.instance.Find(ResourceInformation.ResourceType.Texture, name), protect);
    }

    public void SetTextureRemoveProtectionByKey(string key, bool protect)
    {
      SetTextureRemoveProtection(ResourceInformationList.instance.Find(key), protect);
    }

    /// <summary>
    /// ri must not be null; the flag is read only by UnloadTexture.
    /// </summary>
    public void SetTextureRemoveProtection(ResourceInformation ri, bool protect)
    {
      textureRemoveProtections[ri.key] = protect;
    }
    #endregion

    #region Playメソッド
    public bool isPlaying(ResourceInformation.AudioClipType audioClipType)
    {
      // The type's name doubles as the source name, so AudioClipType.SE checks the source called
      // "SE".
      return isPlaying(audioClipType.ToString());
    }

    /// <summary>
    /// Without a cached, live source the answer is the pending flag alone, true while a
    /// PlayCoroutine is still loading or delaying; a name never played returns false. With a
    /// source, a pending play or an actually playing source both count.
    /// </summary>
    public bool isPlaying(string audioSourceName)
    {
      if (!audioSources.ContainsKey(audioSourceName) || null == audioSources[audioSourceName])
      {
        return hasPreparePlay.ContainsKey(audioSourceName) && hasPreparePlay[audioSourceName];
      }
      return (hasPreparePlay[audioSourceName] || audioSources[audioSourceName].isPlaying);
    }

    public bool isPlayingBGM()
    {
      return isPlaying(ResourceInformation.AudioClipType.BGM);
    }

    public bool isPlayingSE()
    {
      return isPlaying(ResourceInformation.AudioClipType.SE);
    }

    public bool isPlayingVoice()
    {
      return isPlaying(ResourceInformation.AudioClipType.Voice);
    }

    public bool isPlayingCustom(string audioSourceName)
    {
      return isPlaying(audioSourceName);
    }

    /// <summary>
    /// Resolves the clip as an AudioClip entry by clip type and name, then plays it on the named
    /// source once it is ready.
    /// </summary>
    IEnumerator PlayCoroutine(ResourceInformation.AudioClipType audioClipType, string audioSourceName, string audioClipName, bool loop, float delay)
    {
      ResourceInformation ri = ResourceInformationList.instance.Find(ResourceInformation.ResourceType.AudioClip, audioClipType, audioClipName);
      // Set before the wait, so isPlaying reports the sound as playing while its clip is still
      // loading.
      hasPreparePlay[audioSourceName] = true;
      // AudioClip がロードされていなければ先にロードする
      while (!IsReadyAudioClip(ri))
      {
        yield return new WaitForSeconds(0.01f);
      }

      // The source is fetched from root on each play and stored, replacing any earlier entry for
      // this name, including one removed by StopCustom.
      audioSources[audioSourceName] = GetComponentAudioSource(audioSourceName);

      // BGMだけは続けて再生するケースを想定して、他の音声と同時再生できるようにしておく
      if (audioClipType == ResourceInformation.AudioClipType.BGM)
      {
        if (null != audioSources[audioSourceName].clip)
        {
          audioSources[audioSourceName].clip = null;
        }
        audioSources[audioSourceName].clip = audioClips[ri.key];
        audioSources[audioSourceName].loop = loop;
        // For BGM the delay is handled by AudioSource.PlayDelayed, so this coroutine does not wait
        // and the pending flag drops at once even if the music starts later; the BGM clip stays in
        // the cache.
        if (delay != 0f)
        {
          audioSources[audioSourceName].PlayDelayed(delay);
        }
        else
        {
          audioSources[audioSourceName].Play();
        }
        hasPreparePlay[audioSourceName] = false;
      }
      else
      {
        // Other types wait here, then stop whatever this source is playing, so a new SE or Voice
        // on the same source cuts off the previous one; with a delay of 0.5 the old sound keeps
        // playing for those 0.5 seconds.
        if (delay != 0f)
        {
          yield return new WaitForSeconds(delay);
        }
        if (audioSources[audioSourceName].isPlaying)
        {
          audioSources[audioSourceName].Stop();
        }
        if (null != audioSources[audioSourceName].clip)
        {
          audioSources[audioSourceName].clip = null;
        }

        // The clip can be unloaded during the delay, for example by an earlier play of it
        // finishing. In that case it is loaded again before it plays.
        while (!IsReadyAudioClip(ri))
        {
          yield return new WaitForSeconds(0.01f);
        }
        audioSources[audioSourceName].clip = audioClips[ri.key];
        audioSources[audioSourceName].loop = loop;
        audioSources[audioSourceName].Play();
        // Cleared as soon as Play has been called, so from here isPlaying depends on the source
        // itself.
        hasPreparePlay[audioSourceName] = false;

        // 一度再生したものはnullに戻しておく
        yield return new WaitForSeconds(audioClips[ri.key].length);
        // After waiting the clip's length, 1.2 seconds for a 1.2-second clip, its cache entry and
        // flag are removed so the next play loads it again; the AudioSource keeps its own clip
        // reference.
        if (audioClips.ContainsKey(ri.key))
        {
          audioClips.Remove(ri.key);
        }
        if (isReadyAudioClips.ContainsKey(ri.key))
        {
          isReadyAudioClips.Remove(ri.key);
        }
      }
      // Runs for every type; for BGM it happens right after Play is called.
      Resources.UnloadUnusedAssets();
      // Custom sources that are neither playing nor looping are destroyed here, including other
      // finished custom sources.
      UnloadUnusedAudioSource();
      yield break;
    }

    public void Play(ResourceInformation.AudioClipType audioClipType, string audioClipName, bool loop, float delay)
    {
      // Uses the type's name as the source name, so SE clips play on the source called "SE".
      Play(audioClipType, audioClipType.ToString(), audioClipName, loop, delay);
    }

    public void Play(ResourceInformation.AudioClipType audioClipType, string audioSourceName, string audioClipName, bool loop, float delay)
    {
      StartCoroutine(PlayCoroutine(audioClipType, audioSourceName, audioClipName, loop, delay));
    }

    public void PlayBGM(string audioClipName)
    {
      // BGM defaults: looping on, no delay.
      PlayBGM(audioClipName, true, 0f);
    }

    public void PlayBGM(string audioClipName, bool loop)
    {
      PlayBGM(audioClipName, loop, 0f);
    }

    public void PlayBGM(string audioClipName, float delay)
    {
      PlayBGM(audioClipName, true, delay);
    }

    public void PlayBGM(string audioClipName, bool loop, float delay)
    {
      Play(ResourceInformation.AudioClipType.BGM, audioClipName, loop, delay);
    }

    public void PlaySE(string audioClipName)
    {
      // SE defaults: no looping, no delay.
      PlaySE(audioClipName, false, 0f);
    }

    public void PlaySE(string audioClipName, float delay)
    {
      PlaySE(audioClipName, false, delay);
    }

    public void PlaySE(string audioClipName, bool loop)
    {
      PlaySE(audioClipName, loop, 0f);
    }

    public void PlaySE(string audioClipName, bool loop, float delay)
    {
      Play(ResourceInformation.AudioClipType.SE, audioClipName, loop, delay);
    }

    public void PlayVoice(string audioClipName)
    {
      PlayVoice(audioClipName, 0f);
    }
    
    public void PlayVoice(string audioClipName, float delay)
    {
      // Voice clips never loop.
      Play(ResourceInformation.AudioClipType.Voice, audioClipName, false, delay);
    }

    public void PlayCustom(string audioClipName, string audioSourceName)
    {
      PlayCustom(audioClipName, audioSourceName, 0f);
    }
    
    public void PlayCustom(string audioClipName, string audioSourceName, float delay)
    {
      PlayCustom(audioClipName, audioSourceName, false, delay);
    }
    
    public void PlayCustom(string audioClipName, string audioSourceName, bool loop)
    {
      PlayCustom(audioClipName, audioSourceName, loop, 0f);
    }

    public void PlayCustom(string audioClipName, string audioSourceName, bool loop, float delay)
    {
      // PlayCustom takes the clip name first and the source name second, and swaps them for Play;
      // the clip is looked up under AudioClipType.Custom.
      Play(ResourceInformation.AudioClipType.Custom, audioSourceName, audioClipName, loop, delay);      
    }
    #endregion

    #region Stopメソッド
    public void Stop(ResourceInformation.AudioClipType audioClipType)
    {
      // Stopping by type never destroys the source.
      Stop(audioClipType.ToString());
    }

    /// <summary>
    /// Stops only a cached, live source; unknown names do nothing. isDestroy removes the source's
    /// GameObject and its entry, so the next play fetches a source from root again. hasPreparePlay
    /// is left as it is, and a PlayCoroutine still waiting will play once it resumes.
    /// </summary>
    public void Stop(string audioSourceName, bool isDestroy = false)
    {
      if (audioSources.ContainsKey(audioSourceName) && null != audioSources[audioSourceName])
      {
        audioSources[audioSourceName].Stop();
        if (isDestroy)
        {
          Destroy(audioSources[audioSourceName].gameObject);
          audioSources.Remove(audioSourceName);
        }
      }
    }

    public void StopBGM()
    {
      Stop(ResourceInformation.AudioClipType.BGM);
    }
    public void StopSE()
    {
      Stop(ResourceInformation.AudioClipType.SE);
    }
    public void StopVoice()
    {
      Stop(ResourceInformation.AudioClipType.Voice);
    }
    
    public void StopCustom(string audioSourceName)
    {
      // Custom sources are destroyed when stopped.
      Stop(audioSourceName, true);
    }
    #endregion

    #region AudioClipを管理する変数・メソッド
    delegate void SetAudioClipToGameObject(ResourceInformation resourceInformation, GameObject go, AudioClip audioClip);

    Dictionary<string, AudioClip> audioClips;
    /// <summary>
    /// Per source name: true from the start of PlayCoroutine until Play is called on the source;
    /// read by isPlaying.
    /// </summary>
    Dictionary<string, bool> hasPreparePlay;

    public bool IsReadyAudioClips(ResourceInformation.AudioClipType audioClipType, List<string> names)
    {
      return IsReadyAudioClips(audioClipType, names.ToArray());
    }

    /// <summary>
    /// Stops at the first clip that is not ready, so later names are not prepared by this call; an
    /// empty list returns true.
    /// </summary>
    public bool IsReadyAudioClips(ResourceInformation.AudioClipType audioClipType, string[] names)
    {
      foreach (string name in names)
      {
        if (!IsReadyAudioClip(audioClipType, name))
        {
          return false;
        }
      }
      return true;
    }

    public bool IsReadyAudioClip(ResourceInformation.AudioClipType audioClipType, string name)
    {
      // A null or empty name counts as ready.
      if (string.IsNullOrEmpty(name))
      {
        return true;
      }
      return IsReadyAudioClip(ResourceInformationList.instance.Find(ResourceInformation.ResourceType.AudioClip, audioClipType, name));
    }

    public bool IsReadyAudioClip(ResourceInformation ri)
    {
      if (atlases.ContainsKey(ri.key))
      {
        return true;
      }
      // For an unknown key PrepareAudioClip starts here; a Resource clip is ready before this call
      // returns.
      if (!isReadyAudioClips.ContainsKey(ri.key))
      {
        PrepareAudioClip(ri);
      }
      return (isReadyAudioClips.ContainsKey(ri.key) && isReadyAudioClips[ri.key]);
    }

    public void PrepareAudioClips(ResourceInformation.AudioClipType audioClipType, List<string> nameList)
    {
      PrepareAudioClips(audioClipType, nameList.ToArray());
    }

    public void PrepareAudioClips(ResourceInformation.AudioClipType audioClipType, string[] nameList)
    {
      foreach (string name in nameList)
      {
        PrepareAudioClip(audioClipType, name);
      }
    }

    public void PrepareAudioClip(ResourceInformation.AudioClipType audioClipType, string name)
    {
      PrepareAudioClip(ResourceInformationList.instance.Find(ResourceInformation.ResourceType.AudioClip, audioClipType, name));
    }

    public void PrepareAudioClip(ResourceInformation ri)
    {
      // ロード済みのものはなにもしない
      if (audioClips.ContainsKey(ri.key))
      {
        return;
      }
      // 準備中のものはなにもしない
      if (isReadyAudioClips.ContainsKey(ri.key))
      {
        return;
      }

      isReadyAudioClips[ri.key] = false;
      // The main asset is cast with as, so a main asset that is not an AudioClip stores null under
      // the key while the flag still turns true.
      OnCompleteLoadAssetBundleDelegate onCompleteLoadAssetBundleDelegate = delegate(ResourceInformation resourceInformation, GameObject go, AssetBundle assetBundle)
      {
        audioClips[resourceInformation.key] = assetBundle.mainAsset as AudioClip;
        isReadyAudioClips[resourceInformation.key] = true;
        assetBundle = null;
        Resources.UnloadUnusedAssets();
      };
      switch (ri.loadType)
      {
        case ResourceInformation.LoadType.AssetBundle:
          StartCoroutine(AssetBundleLoader.instance.LoadFromAssetBundle(ri, null, onCompleteLoadAssetBundleDelegate));
          break;
        case ResourceInformation.LoadType.Resource:
          if (!audioClips.ContainsKey(ri.key))
          {
            // Resource clips are loaded and marked ready synchronously.
            audioClips[ri.key] = Resources.Load<AudioClip>(ri.relativePath);
            isReadyAudioClips[ri.key] = true;
            Resources.UnloadUnusedAssets();
          }
          break;
      }
    }

    public void UnloadAudioClipBGM(string audioClipName)
    {
      UnloadAudioClipByName(ResourceInformation.AudioClipType.BGM, audioClipName);
    }

    public void UnloadAudioClipSE(string audioClipName)
    {
      UnloadAudioClipByName(ResourceInformation.AudioClipType.SE, audioClipName);
    }

    public void UnloadAudioClipVoice(string audioClipName)
    {
      UnloadAudioClipByName(ResourceInformation.AudioClipType.Voice, audioClipName);
    }

    public void UnloadAudioClipByKey(string key)
    {
      UnloadAudioClip(ResourceInformationList.instance.Find(key));
    }

    public void UnloadAudioClipByName(ResourceInformation.AudioClipType audioClipType, string name)
    {
      UnloadAudioClip(ResourceInformationList.instance.Find(ResourceInformation.ResourceType.AudioClip, audioClipType, name));
    }

    /// <summary>
    /// Audio clips have no unload protection; sources that already hold the clip keep it, and the
    /// next play loads it again.
    /// </summary>
    public void UnloadAudioClip(ResourceInformation ri)
    {
      if (ri == null)
      {
        return;
      }
      if (audioClips.ContainsKey(ri.key))
      {
        audioClips[ri.key] = null;
        audioClips.Remove(ri.key);
      }
      if (isReadyAudioClips.ContainsKey(ri.key))
      {
        isReadyAudioClips.Remove(ri.key);
      }
      Resources.UnloadUnusedAssets();
    }

    public void UnloadAudioClipAll()
    {
      // Keys are copied first because UnloadAudioClip removes entries from audioClips while this
      // loops.
      string[] keys = new string[audioClips.Count];
      int index = 0;
      foreach (string key in audioClips.Keys)
      {
        keys[index++] = key;
      }
      foreach (string key in keys)
      {
        UnloadAudioClipByKey(key);
      }
    }

    /// <summary>
    /// The built-in BGM, SE and Voice sources are always kept; any other source is destroyed
    /// through Stop(key, true) when it is neither playing nor set to loop. Keys are gathered into
    /// removeList first because Stop removes entries from audioSources.
    /// </summary>
    public void UnloadUnusedAudioSource()
    {
      List<string> removeList = new List<string>();
      foreach (string key in audioSources.Keys)
      {
        if (key == ResourceInformation.AudioClipType.BGM.ToString() || key == ResourceInformation.AudioClipType.SE.ToString() || key == ResourceInformation.AudioClipType.Voice.ToString())
        {
          continue;
        }
        if(audioSources[key].isPlaying || audioSources[key].loop)
        {
          continue;
        }
        removeList.Add(key);
      }
      foreach (string key in removeList)
      {
        Stop(key, true);
      }
    }
    
    /// <summary>
    /// Unlike the audioSourceBGM-style properties, this never fetches a source: an unknown name
    /// gives null.
    /// </summary>
    public AudioSource GetAudioSource(string audioSourceName)
    {
      if (!audioSources.ContainsKey(audioSourceName))
      {
        return null;
      }
      return audioSources[audioSourceName];
    }
    #endregion

    #region AudioSourceを管理する変数・メソッド
    Dictionary<string, AudioSource> audioSources;
    
    /// <summary>
    /// Example: ("jump", AudioClipType.SE) gives "SE/jump".
    /// </summary>
    string CreateAudioClipPath(string audioClipName, ResourceInformation.AudioClipType audioClipType)
    {
      return audioClipType.ToString() + "/" + audioClipName;
    }

    /// <summary>
    /// The first read fetches the "BGM" source from root through the typed overload, which also
    /// turns looping on; the setter replaces the cached source without touching hasPreparePlay.
    /// </summary>
    public AudioSource audioSourceBGM
    {
      get
      {
        if (!audioSources.ContainsKey(ResourceInformation.AudioClipType.BGM.ToString()))
        {
          audioSources[ResourceInformation.AudioClipType.BGM.ToString()] = GetComponentAudioSource(ResourceInformation.AudioClipType.BGM);
        }
        return audioSources[ResourceInformation.AudioClipType.BGM.ToString()];
      }
      set
      {
        audioSources[ResourceInformation.AudioClipType.BGM.ToString()] = value;
      }
    }
    
    public AudioSource audioSourceSE
    {
      get
      {
        if (!audioSources.ContainsKey(ResourceInformation.AudioClipType.SE.ToString()))
        {
          audioSources[ResourceInformation.AudioClipType.SE.ToString()] = GetComponentAudioSource(ResourceInformation.AudioClipType.SE);
        }
        return audioSources[ResourceInformation.AudioClipType.SE.ToString()];
      }
      set
      {
        audioSources[ResourceInformation.AudioClipType.SE.ToString()] = value;
      }
    }
    
    public AudioSource audioSourceVoice
    {
      get
      {
        if (!audioSources.ContainsKey(ResourceInformation.AudioClipType.Voice.ToString()))
        {
          audioSources[ResourceInformation.AudioClipType.Voice.ToString()] = GetComponentAudioSource(ResourceInformation.AudioClipType.Voice);
        }
        return audioSources[ResourceInformation.AudioClipType.Voice.ToString()];
      }
      set
      {
        audioSources[ResourceInformation.AudioClipType.Voice.ToString()] = value;
      }
    }

    /// <summary>
    /// Only this typed overload forces loop on BGM; PlayCoroutine uses the string overload and sets
    /// loop from its own argument.
    /// </summary>
    AudioSource GetComponentAudioSource(ResourceInformation.AudioClipType audioClipType)
    {
      AudioSource audioSource = GetComponentAudioSource(audioClipType.ToString());
      if (audioClipType == ResourceInformation.AudioClipType.BGM)
      {
        audioSource.loop = true;
      }
      return audioSource;
    }
    AudioSource GetComponentAudioSource(string audioSourceName)
    {
      // Maps a source name to an AudioSource through the root's container for that name; every
      // fetch of a source from root passes through here.
      return root.FindAudioSourceContainer(audioSourceName).GetComponent<AudioSource>();
    }
    #endregion

    #region LoadParticleメソッド
    delegate void SetParticleToGameObject(ResourceInformation resourceInformation, GameObject go, GameObject particle);

    public void LoadParticle(string name, string particlePath)
    {
      LoadParticle(GameObject.Find(name), particlePath);
    }

    public void LoadParticle(GameObject gameObject, string particlePath)
    {
      LoadParticle(gameObject, ResourceInformationList.instance.Find(ResourceInformation.ResourceType.Particle, particlePath));
    }

    public void LoadParticle(string name, ResourceInformation ri)
    {
      LoadParticle(GameObject.Find(name), ri);
    }

    /// <summary>
    /// Loads a particle and attaches it under the target directly, without waiting on IsReady: the
    /// flag is set to false first and to true once the instance is attached. A Resource particle is
    /// attached within this call, an AssetBundle particle when its callback runs with the target
    /// passed through as go.
    /// </summary>
    public void LoadParticle(GameObject gameObject, ResourceInformation ri)
    {
      if (null == gameObject)
      {
        return;
      }
      isReadyParticles[ri.key] = false;
      // The instance is deactivated right after creation, named with "/" turned into "@", parented
      // to the target with zeroed local position and rotation and unit scale, and put on the
      // target's layer so the same cameras render it; a Particle component on the target then gets
      // its ParticleSystem and a sorting update.
      SetParticleToGameObject setParticleToGameObject = delegate(ResourceInformation resourceInformation, GameObject go, GameObject particle)
      {
        if (!atlases.ContainsKey(resourceInformation.key) && null != particle)
        {
          GameObject particle_go = Instantiate<GameObject>(particle);
          particles[resourceInformation.key] = particle_go;
          particles[resourceInformation.key].SetActive(false);
          particles[resourceInformation.key].name = resourceInformation.name.Replace("/", "@");
          particles[resourceInformation.key].transform.parent = go.transform;
          particles[resourceInformation.key].transform.localPosition = Vector3.zero;
          particles[resourceInformation.key].transform.localScale = Vector3.one;
          particles[resourceInformation.key].transform.localRotation = Quaternion.identity;
          particles[resourceInformation.key].layer = go.layer;
        }
        isReadyParticles[ri.key] = true;
        if (go.HasComponent<ZennoVik.Component.Particle>())
        {
          go.GetComponent<ZennoVik.Component.Particle>().updateSorting = true;
          go.GetComponent<ZennoVik.Component.Particle>().particle = particles[resourceInformation.key].GetComponent<ParticleSystem>();
        }
        particle = null;
        Resources.UnloadUnusedAssets();
      };
      OnCompleteLoadAssetBundleDelegate onCompleteLoadAssetBundleDelegate = delegate(ResourceInformation resourceInformation, GameObject go, AssetBundle assetBundle)
      {
        setParticleToGameObject(resourceInformation, go, assetBundle.mainAsset as GameObject);
        assetBundle = null;
        Resources.UnloadUnusedAssets();
      };
      if (atlases.ContainsKey(ri.key))
      {
        setParticleToGameObject(ri, gameObject, null);
      }
      else
      {
        switch (ri.loadType)
        {
          case ResourceInformation.LoadType.AssetBundle:
            StartCoroutine(AssetBundleLoader.instance.LoadFromAssetBundle(ri, gameObject, onCompleteLoadAssetBundleDelegate));
            break;
          case ResourceInformation.LoadType.Resource:
            setParticleToGameObject(ri, gameObject, Resources.Load<GameObject>(ri.relativePath));
            break;
        }
      }
    }
    #endregion

    #region Particleを管理する変数・メソッド
    /// <summary>
    /// Particle instances by key; UnloadParticle destroys the object stored here.
    /// </summary>
    Dictionary<string, GameObject> particles;

    public bool IsReadyParticles(List<string> particleNames)
    {
      return IsReadyParticles(particleNames.ToArray());
    }

    public bool IsReadyParticles(string[] particleNames)
    {
      foreach (string particleName in particleNames)
      {
        if (!IsReadyParticle(particleName))
        {
          return false;
        }
      }
      return true;
    }

    public bool IsReadyParticle(string particleName)
    {
      if (string.IsNullOrEmpty(particleName))
      {
        return true;
      }
      ResourceInformation ri = ResourceInformationList.instance.Find(ResourceInformation.ResourceType.Particle, particleName);
      if (materials.ContainsKey(ri.key))
      {
        return true;
      }
      // For an unknown key PrepareParticle starts here; a Resource particle is ready before this
      // call returns.
      if (!isReadyParticles.ContainsKey(ri.key))
      {
        PrepareParticle(ri);
      }
      return (isReadyParticles.ContainsKey(ri.key) && isReadyParticles[ri.key]);
    }

    public void PrepareParticles(List<string> particleNames)
    {
      PrepareParticles(particleNames.ToArray());
    }

    public void PrepareParticles(string[] particleNames)
    {
      foreach (string particleName in particleNames)
      {
        PrepareParticle(particleName);
      }
    }

    public void PrepareParticle(string particleName)
    {
      ResourceInformation ri = ResourceInformationList.instance.Find(ResourceInformation.ResourceType.Particle, particleName);
      PrepareParticle(ri);
    }

    /// <summary>
    /// Unlike LoadParticle, the prepared instance is left inactive with no parent and is not
    /// attached to any target.
    /// </summary>
    public void PrepareParticle(ResourceInformation ri)
    {
      // ロード済みのものはなにもしない
      if (particles.ContainsKey(ri.key))
      {
        return;
      }
      // 準備中のものはなにもしない
      if (isReadyParticles.ContainsKey(ri.key))
      {
        return;
      }

      isReadyParticles[ri.key] = false;
      OnCompleteLoadAssetBundleDelegate onCompleteLoadAssetBundleDelegate = delegate(ResourceInformation resourceInformation, GameObject go, AssetBundle assetBundle)
      {
        GameObject particle_go = Instantiate(assetBundle.mainAsset) as GameObject;
        particles[resourceInformation.key] = particle_go;
        particles[resourceInformation.key].SetActive(false);
        particles[resourceInformation.key].name = resourceInformation.name.Replace("/", "@");
        particles[resourceInformation.key].transform.localPosition = Vector3.zero;
        particles[resourceInformation.key].transform.localScale = Vector3.one;
        particles[resourceInformation.key].transform.localRotation = Quaternion.identity;
        isReadyParticles[resourceInformation.key] = true;
        assetBundle = null;
        Resources.UnloadUnusedAssets();
      };
      switch (ri.loadType)
      {
        case ResourceInformation.LoadType.AssetBundle:
          StartCoroutine(AssetBundleLoader.instance.LoadFromAssetBundle(ri, null, onCompleteLoadAssetBundleDelegate));
          break;
        case ResourceInformation.LoadType.Resource:
          if (!particles.ContainsKey(ri.key))
          {
            GameObject particle_go = Instantiate<GameObject>(Resources.Load<GameObject>(ri.relativePath));
            particles[ri.key] = particle_go;
            particles[ri.key].SetActive(false);
            particles[ri.key].name = ri.name.Replace("/", "@");
            particles[ri.key].transform.localPosition = Vector3.zero;
            particles[ri.key].transform.localScale = Vector3.one;
            particles[ri.key].transform.localRotation = Quaternion.identity;
            isReadyParticles[ri.key] = true;
          }
          break;
      }
    }

    public void UnloadParticleByKey(string key)
    {
      UnloadParticle(ResourceInformationList.instance.Find(key));
    }

    public void UnloadParticleByName(string name)
    {
      UnloadParticle(ResourceInformationList.instance.Find(ResourceInformation.ResourceType.Particle, name));
    }

    /// <summary>
    /// Destroys the cached instance wherever it is parented, then removes its key and flag; Destroy
    /// takes effect at the end of the frame.
    /// </summary>
    public void UnloadParticle(ResourceInformation ri)
    {
      if (ri == null)
      {
        return;
      }
      if (particles.ContainsKey(ri.key))
      {
        Destroy(particles[ri.key]);
        particles[ri.key] = null;
        particles.Remove(ri.key);
      }
      if (isReadyParticles.ContainsKey(ri.key))
      {
        isReadyParticles.Remove(ri.key);
      }
      Resources.UnloadUnusedAssets();
    }

    public void UnloadParticleAll()
    {
      // Keys are copied first because UnloadParticle removes entries from particles while this
      // loops.
      string[] keys = new string[particles.Count];
      int index = 0;
      foreach (string key in particles.Keys)
      {
        keys[index++] = key;
      }
      foreach (string key in keys)
      {
        UnloadParticleByKey(key);
      }
    }
    #endregion

    #region LoadAnimationメソッド
    delegate void SetAnimationToGameObject(ResourceInformation resourceInformation, GameObject go, GameObject animation);

    public void LoadAnimation(string name, string animationPath)
    {
      LoadAnimation(GameObject.Find(name), animationPath);
    }

    public void LoadAnimation(GameObject gameObject, string animationPath)
    {
      LoadAnimation(gameObject, ResourceInformationList.instance.Find(ResourceInformation.ResourceType.Animation, animationPath));
    }

    public void LoadAnimation(string name, ResourceInformation ri)
    {
      LoadAnimation(GameObject.Find(name), ri);
    }

    /// <summary>
    /// Follows LoadParticle: the flag turns false, then the instance is attached under the target
    /// and the flag turns true, within this call for Resource and in the callback for AssetBundle.
    /// </summary>
    public void LoadAnimation(GameObject gameObject, ResourceInformation ri)
    {
      if (null == gameObject)
      {
        return;
      }
      isReadyAnimations[ri.key] = false;
      // Besides the same placement as particles, an Anime component on the target gets the
      // instance in animeMap under its "@" name, its Script_SpriteStudio_PartsRoot as partsRoot,
      // and OnAnimationAfterFinish as play-end callback; when animeName is set it is played or
      // paused according to autoPlayOnLoad.
      SetAnimationToGameObject setAnimationToGameObject = delegate(ResourceInformation resourceInformation, GameObject go, GameObject animation)
      {
        animations[resourceInformation.key] = animation;
        animations[resourceInformation.key].SetActive(false);
        animations[resourceInformation.key].name = resourceInformation.name.Replace("/", "@");
        animations[resourceInformation.key].transform.parent = go.transform;
        animations[resourceInformation.key].transform.localPosition = Vector3.zero;
        animations[resourceInformation.key].transform.localScale = Vector3.one;
        animations[resourceInformation.key].transform.localRotation = Quaternion.identity;
        animations[resourceInformation.key].layer = go.layer;
        isReadyAnimations[resourceInformation.key] = true;
        if (go.HasComponent<ZennoVik.Component.Anime>())
        {
          ZennoVik.Component.Anime anime = go.GetComponent<ZennoVik.Component.Anime>();
          anime.animeMap[animations[resourceInformation.key].name] = animations[resourceInformation.key];
          anime.partsRoot = animations[resourceInformation.key].GetComponent<Script_SpriteStudio_PartsRoot>();
          anime.partsRoot.FunctionPlayEnd = new Library_SpriteStudio.FunctionCallBackPlayEnd(anime.OnAnimationAfterFinish);
          anime.updateSorting = true;
          if (!string.IsNullOrEmpty(anime.animeName))
          {
            if (anime.autoPlayOnLoad)
            {
              anime.Play();
            }
            else
            {
              anime.Pause();
            }
          }
        }
        animation = null;
        Resources.UnloadUnusedAssets();
      };
      OnCompleteLoadAssetBundleDelegate onCompleteLoadAssetBundleDelegate = delegate(ResourceInformation resourceInformation, GameObject go, AssetBundle assetBundle)
      {
        // The bundle's main asset is instantiated in the callback, before the shared setup runs.
        GameObject animation_go = Instantiate(assetBundle.mainAsset) as GameObject;
        setAnimationToGameObject(resourceInformation, go, animation_go);
        assetBundle = null;
        Resources.UnloadUnusedAssets();
      };
      if (atlases.ContainsKey(ri.key))
      {
        setAnimationToGameObject(ri, gameObject, null);
      }
      else
      {
        switch (ri.loadType)
        {
          case ResourceInformation.LoadType.AssetBundle:
            StartCoroutine(AssetBundleLoader.instance.LoadFromAssetBundle(ri, gameObject, onCompleteLoadAssetBundleDelegate));
            break;
          case ResourceInformation.LoadType.Resource:
            // Resource animations are instantiated and attached synchronously within this call.
            GameObject animation_go = Instantiate<GameObject>(Resources.Load<GameObject>(ri.relativePath));
            setAnimationToGameObject(ri, gameObject, animation_go);
            break;
        }
      }
    }
    #endregion

    #region Animationを管理する変数・メソッド
    Dictionary<string, GameObject> animations;

    public bool IsReadyAnimations(List<string> animationNames)
    {
      return IsReadyAnimations(animationNames.ToArray());
    }

    public bool IsReadyAnimations(string[] animationNames)
    {
      foreach (string animationName in animationNames)
      {
        if (!IsReadyAnimation(animationName))
        {
          return false;
        }
      }
      return true;
    }

    public bool IsReadyAnimation(string animationName)
    {
      if (string.IsNullOrEmpty(animationName))
      {
        return true;
      }
      ResourceInformation ri = ResourceInformationList.instance.Find(ResourceInformation.ResourceType.Animation, animationName);
      if (materials.ContainsKey(ri.key))
      {
        return true;
      }
      // For an unknown key PrepareAnimation starts here; a Resource animation is ready before this
      // call returns.
      if (!isReadyAnimations.ContainsKey(ri.key))
      {
        PrepareAnimation(ri);
      }
      return (isReadyAnimations.ContainsKey(ri.key) && isReadyAnimations[ri.key]);
    }

    public void PrepareAnimations(List<string> animationNames)
    {
      PrepareAnimations(animationNames.ToArray());
    }

    public void PrepareAnimations(string[] animationNames)
    {
      foreach (string animationName in animationNames)
      {
        PrepareAnimation(animationName);
      }
    }

    public void PrepareAnimation(string animationName)
    {
      ResourceInformation ri = ResourceInformationList.instance.Find(ResourceInformation.ResourceType.Animation, animationName);
      PrepareAnimation(ri);
    }

    /// <summary>
    /// Prepared animation instances are left inactive with no parent and are not attached to any
    /// target or Anime component.
    /// </summary>
    public void PrepareAnimation(ResourceInformation ri)
    {
      // ロード済みのものはなにもしない
      if (animations.ContainsKey(ri.key))
      {
        return;
      }
      // 準備中のものはなにもしない
      if (isReadyAnimations.ContainsKey(ri.key))
      {
        return;
      }

      isReadyAnimations[ri.key] = false;
      OnCompleteLoadAssetBundleDelegate onCompleteLoadAssetBundleDelegate = delegate(ResourceInformation resourceInformation, GameObject go, AssetBundle assetBundle)
      {
        GameObject animation_go = Instantiate(assetBundle.mainAsset) as GameObject;
        animations[resourceInformation.key] = animation_go;
        animations[resourceInformation.key].SetActive(false);
        animations[resourceInformation.key].name = resourceInformation.name.Replace("/", "@");
        animations[resourceInformation.key].transform.localPosition = Vector3.zero;
        animations[resourceInformation.key].transform.localScale = Vector3.one;
        animations[resourceInformation.key].transform.localRotation = Quaternion.identity;
        isReadyAnimations[resourceInformation.key] = true;
        assetBundle = null;
        Resources.UnloadUnusedAssets();
      };
      switch (ri.loadType)
      {
        case ResourceInformation.LoadType.AssetBundle:
          StartCoroutine(AssetBundleLoader.instance.LoadFromAssetBundle(ri, null, onCompleteLoadAssetBundleDelegate));
          break;
        case ResourceInformation.LoadType.Resource:
          if (!animations.ContainsKey(ri.key))
          {
            GameObject animation_go = Instantiate<GameObject>(Resources.Load<GameObject>(ri.relativePath));
            animations[ri.key] = animation_go;
            animations[ri.key].SetActive(false);
            animations[ri.key].name = ri.name.Replace("/", "@");
            animations[ri.key].transform.localPosition = Vector3.zero;
            animations[ri.key].transform.localScale = Vector3.one;
            animations[ri.key].transform.localRotation = Quaternion.identity;
            isReadyAnimations[ri.key] = true;
          }
          break;
      }
    }

    public void UnloadAnimationByKey(string key)
    {
      UnloadAnimation(ResourceInformationList.instance.Find(key));
    }

    public void UnloadAnimationByName(string name)
    {
      UnloadAnimation(ResourceInformationList.instance.Find(ResourceInformation.ResourceType.Animation, name));
    }

    /// <summary>
    /// Destroys the cached instance wherever it is parented, then removes its key and flag.
    /// </summary>
    public void UnloadAnimation(ResourceInformation ri)
    {
      if (ri == null)
      {
        return;
      }
      if (animations.ContainsKey(ri.key))
      {
        Destroy(animations[ri.key]);
        animations[ri.key] = null;
        animations.Remove(ri.key);
      }
      if (isReadyAnimations.ContainsKey(ri.key))
      {
        isReadyAnimations.Remove(ri.key);
      }
      Resources.UnloadUnusedAssets();
    }

    public void UnloadAnimationAll()
    {
      // Keys are copied first because UnloadAnimation removes entries from animations while this
      // loops.
      string[] keys = new string[animations.Count];
      int index = 0;
      foreach (string key in animations.Keys)
      {
        keys[index++] = key;
      }
      foreach (string key in keys)
      {
        UnloadAnimationByKey(key);
      }
    }
    #endregion

    /// <summary>
    /// Unloads atlases, textures and audio clips; particles, animations and AudioSources stay, as
    /// do protected atlases and textures.
    /// </summary>
    public void Clear()
    {
      // 画像
      UnloadAtlasAll();
      UnloadTextureAll();
      // 音
      UnloadAudioClipAll();
    }
    
    /// <summary>
    /// When this component is destroyed, the static AssetBundleLoader.queueCount is reset to 0.
    /// </summary>
    public void OnDestroy()
    {
      AssetBundleLoader.queueCount = 0;
    }
    public enum LoadImageMode {
      Resource,
      AssetBundle
    }

  }
}
