/*
 * Shows and hides named menus arranged in groups by switching each menu's transition manager on or
 * off. Display looks up a menu by name across all groups and hides every menu of the group it
 * lands in. It then shows the target or, when hiding, may fall back to the group's default menu.
 * currentMenuIndex records the menu last shown in each group (-1 for none), and DisplayMenuGroup
 * uses it to hide or restore a whole group.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TournamentMenuListEntry {
  public string name;
  public GUI2TransitionManager transitionManager;
}

[System.Serializable]
public class TournamentMenuList {
  public string name;
  public bool isActive;
  
  [Space(15)]
  public List<TournamentMenuListEntry> menuList;
  public int currentMenuIndex = 0;
  
  [Space(15)]
  public bool useDefaultMenu = false;
  public int defaultMenuIndex = 0;
}

public class GUI2GroupManager : MonoBehaviour {
  public List<TournamentMenuList> menuGroupList;
  
  // Transition properties
  public AnimationCurve slideCurve;
  public float slideTime = 1;
  
  // Use this for initialization
  void Start () {
    for (int i = 0; i < menuGroupList.Count; i++) {
      if (menuGroupList[i].useDefaultMenu) {
        menuGroupList[i].currentMenuIndex = menuGroupList[i].defaultMenuIndex;
      }
      else {
        menuGroupList[i].currentMenuIndex = -1;
      }
    }
  }
  
  // Update is called once per frame
  void Update () {
  
  }
  
  public void Display(string inName, bool inState) {
    // This overload records the shown menu as the group's current one. The one-argument overload
    // shows a menu without recording it, so DisplayMenuGroup later restores the previously
    // recorded menu.
    Display (inName, inState, true, -1);
  }
  
  public void Display(string inName) {
    Display (inName, true, false, -1);
  }
  
  public void Display(string inName, bool inState, bool inStoreIndex, int inGroup) {
    int targetGroup = -1;
    if (inGroup >= 0) {
      targetGroup = inGroup;
    }
    int targetMenu = -1;
    for (int i = 0; i < menuGroupList.Count; i++) {
      for (int j = 0; j < menuGroupList[i].menuList.Count; j++) {
        // The first menu with this name in list order wins; a duplicate name in a later group is
        // never reached.
        if (targetMenu < 0 && menuGroupList[i].menuList[j].name.Equals(inName)) {
          if (targetGroup < 0) {
            targetGroup = i;
          }
          targetMenu = j;
        }
      }
    }
    if (targetGroup >= 0) {
      if (inStoreIndex && inState) {
        menuGroupList[targetGroup].isActive = inState;
      }
      for (int i = 0; i < menuGroupList[targetGroup].menuList.Count; i++) {
        // Every menu of the group is switched off first, so this call leaves at most one of them
        // on.
        menuGroupList[targetGroup].menuList[i].transitionManager.SetTransition(string.Empty, false);
      }
      if (inState) {
        if (inStoreIndex) {
          menuGroupList[targetGroup].currentMenuIndex = targetMenu;
        }
        if (targetMenu >= 0) {
          menuGroupList[targetGroup].menuList[targetMenu].transitionManager.SetTransition(string.Empty, inState);
        }
      }
      else {
        // Hiding a menu other than the default, in an active group that uses a default, brings the
        // default back and makes it current: hiding "Options" with default "Main" shows "Main".
        if (menuGroupList[targetGroup].useDefaultMenu 
            && !menuGroupList[targetGroup].menuList[menuGroupList[targetGroup].defaultMenuIndex].name.Equals(inName) 
            && menuGroupList[targetGroup].isActive) {
          menuGroupList[targetGroup].currentMenuIndex = menuGroupList[targetGroup].defaultMenuIndex;
          menuGroupList[targetGroup].menuList[menuGroupList[targetGroup].defaultMenuIndex].transitionManager.SetTransition(string.Empty, true);
        }
        else if (inStoreIndex) {
          menuGroupList[targetGroup].currentMenuIndex = -1;
        }
      }
    }
  }
  
  /// <summary>
  /// isActive is set before Display, so hiding a group skips the default fallback; the group
  /// keeps its current menu, which showing the group again restores.
  /// </summary>
  public void DisplayMenuGroup(string inName, bool inState) {
    for (int i = 0; i < menuGroupList.Count; i++) {
      if (menuGroupList[i].name.Equals(inName)) {
        menuGroupList[i].isActive = inState;
        // A group with no recorded menu only has its isActive flag changed.
        if (menuGroupList[i].currentMenuIndex != -1) {
          Display(menuGroupList[i].menuList[menuGroupList[i].currentMenuIndex].name, inState, false, i);
        }
      }
    }
  }
  
  public void HideAllMenus(int inGroup) {
    // The empty name normally matches no menu, so every menu of the group is hidden. If the group
    // is active and uses a default, the fallback in Display shows that default again.
    Display(string.Empty, false, true, inGroup);
  }
  
  public void SetDefaultMenu(string inName, bool inState) {
    int targetGroup = -1;
    int targetMenu = -1;
    for (int i = 0; i < menuGroupList.Count; i++) {
      for (int j = 0; j < menuGroupList[i].menuList.Count; j++) {
        if (targetMenu < 0 && menuGroupList[i].menuList[j].name.Equals(inName)) {
          targetGroup = i;
          targetMenu = j;
        }
      }
    }
    // Acts only when the named menu already sits at defaultMenuIndex, so this switches
    // useDefaultMenu on or off without moving the default.
    if (targetGroup >= 0 && menuGroupList[targetGroup].defaultMenuIndex == targetMenu) {
      if (inState) {
        menuGroupList[targetGroup].useDefaultMenu = true;
        menuGroupList[targetGroup].defaultMenuIndex = targetMenu;
      }
      else {
        menuGroupList[targetGroup].useDefaultMenu = false;
      }
    }
  }
}
