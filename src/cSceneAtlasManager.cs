/*
 * Static cache of UI atlases keyed by name, with scene and popup atlas lists read from the
 * AtlasList JSON resource. Init must run first to fill those lists. The load methods then load
 * each listed atlas not yet cached through cAtlasManager and store it. GetAtlas reads the cache,
 * AddAtlas replaces entries, and Clear empties the cache but keeps the name lists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class cSceneAtlasManager
{
   /// <summary>
   /// Loaded atlases by name, shared by all load methods, so an atlas is loaded once until Clear
   /// runs.
   /// </summary>
   private static Dictionary<string, UIAtlas> gAtlasDict = new Dictionary<string, UIAtlas>() ;
   /// <summary>
   /// Popup names and scene names mapped to the atlas names they need; only Init fills these two
   /// maps.
   /// </summary>
   private static Dictionary<string, List<string>> gAtlasNamePopupDict = new Dictionary<string, List<string>>();
   private static Dictionary<string, List<string>> gAtlasNameSceneDict = new Dictionary<string, List<string>>();
   public static void Init()
   {
       // Without the AtlasList resource both name maps stay empty, so the load methods find
       // nothing to load.
       TextAsset text_data = Resources.Load("AtlasList") as TextAsset;
       if (text_data == null)
       {
           return;
       }

       JsonData json_data = JsonMapper.ToObject(text_data.text);

       // Expects popup_list and scene_list arrays whose items hold a name and an atlas_list of
       // strings. A repeated name, or a second Init while the maps are still filled, throws from
       // Dictionary.Add.
       JsonData PopupNameList = json_data["popup_list"];
       for (int i = 0; i < PopupNameList.Count; ++i)
       {
           JsonData PopupNameItem = PopupNameList[i];
           String PopupName = (String) PopupNameItem["popup_name"];
           JsonData AtlasList = PopupNameItem["atlas_list"];
           List<string> AtlasNameList = new List<string>();
           gAtlasNamePopupDict.Add(PopupName, AtlasNameList);
           for (int j = 0; j < AtlasList.Count; ++j)
           {
                String AtlasName = (String)AtlasList[j];
                AtlasNameList.Add(AtlasName);
           }
       }

       JsonData SceneNameList = json_data["scene_list"];
       for (int i = 0; i < SceneNameList.Count; ++i)
       {
           JsonData SceneNameItem = SceneNameList[i];
           String SceneName = (String)SceneNameItem["scene_name"];
           JsonData AtlasList = SceneNameItem["atlas_list"];
           List<string> AtlasNameList = new List<string>();
           gAtlasNameSceneDict.Add(SceneName, AtlasNameList);
           for (int j = 0; j < AtlasList.Count; ++j)
           {
               String AtlasName = (String)AtlasList[j];
               AtlasNameList.Add(AtlasName);
           }
       }

   }

   public static void Clear()
   {
       gAtlasDict.Clear();
   }

   /// <summary>
   /// Unknown scene names are ignored. Atlases already cached are skipped, and so are those that
   /// UISprite.isNoAssetBundleAtlas reports, which are never cached.
   /// </summary>
   public static void LoadAtalsWithSceneName(string scene_name)
   {
       if (gAtlasNameSceneDict.ContainsKey(scene_name) == false)
       {
           return;
       }
       List<string> AtlasNameList = gAtlasNameSceneDict[scene_name];
       for (int j = 0; j < AtlasNameList.Count; ++j)
       {
           if (gAtlasDict.ContainsKey(AtlasNameList[j]))
           {
               continue;
           }

           // 스프라이트가 에셋번들인지 검사 하는 코드 넣었슴다. 없으면 로드하지 않내염
           if (UISprite.isNoAssetBundleAtlas(AtlasNameList[j]))
           {
               continue;
           }

           UIAtlas Atlas = cAtlasManager.Instance.LoadAtlasImmediately(AtlasNameList[j]);
           gAtlasDict.Add(AtlasNameList[j], Atlas);
       }
   }

   /// <summary>
   /// A null list does nothing, and unknown popup names are skipped. This path has no asset bundle
   /// check. After its atlases, each popup's prefab is also fetched through
   /// LocalDefine.GetPopupPrefab.
   /// </summary>
   public static void LoadAtalsWithPopupList(List<string> popup_name_list)
   {
       if (popup_name_list == null)
       {
           return;
       }

       for (int i = 0; i < popup_name_list.Count; ++i)
       {
           if (gAtlasNamePopupDict.ContainsKey(popup_name_list[i]) == false)
           {
               continue;
           }

           List<string> AtlasNameList = gAtlasNamePopupDict[popup_name_list[i]];
           for (int j = 0; j < AtlasNameList.Count; ++j)
           {
               if (gAtlasDict.ContainsKey(AtlasNameList[j]))
               {
                   continue;
               }
               UIAtlas Atlas = cAtlasManager.Instance.LoadAtlasImmediately(AtlasNameList[j]);
               gAtlasDict.Add(AtlasNameList[j], Atlas);
           }

           GameObject popup_prefab = LocalDefine.GetPopupPrefab(popup_name_list[i]);
       }
   }

   /// <summary>
   /// Returns null for any name not in the cache.
   /// </summary>
   public static UIAtlas GetAtlas(string atlas_name)
   {
       if (gAtlasDict.ContainsKey(atlas_name) == false)
       {
           return null;
       }

       return gAtlasDict[atlas_name];
   }


   /// <summary>
   /// A null atlas is ignored. An existing entry is replaced, so the most recent atlas wins.
   /// </summary>
   public static void AddAtlas(string atlas_name, UIAtlas atlas)
    {
        if (atlas == null)
        {
            return;
        }

        if (gAtlasDict.ContainsKey(atlas_name))
        {
            gAtlasDict.Remove(atlas_name);
        }

        gAtlasDict.Add(atlas_name, atlas);
    }
}
