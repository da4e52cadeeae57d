/*
 * Shows a single inventory window: a framed panel with a close button, a scrollable grid of item
 * buttons and an inspector box, laid out from the InventoryWindow XML resource. Refresh sets a
 * flag; the next OnGUI calls Recreate, which copies the owned item keys from PosScript, finds an
 * icon for each through the cursor manager and shows the window through the fader. The grid layout
 * is recomputed in OnGUI whenever realRowCount is negative, which Recreate and Dispose set.
 * Drawing happens only when fader.SetupAlpha returns true and is closed by fader.ResetAlpha.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Melnoro.Gameplay;
using Melnoro.LogicManager;
using Melnoro.Ui;
using Melnoro.Utilities;
using UnityEngine;

public class PosUiInventoryWindow : MonoBehaviour, IInventoryWindow, IDisposable
{
    /// <summary>
    /// Made once through PosGuiLayers and cached in invWindow; later calls return the same
    /// instance.
    /// </summary>
    public static PosUiInventoryWindow Create()
    {
        if (invWindow == null)
        {
            invWindow = PosGuiLayers.CreateGUILayer<PosUiInventoryWindow>("Melnoro Studios Inventory Window");
        }
        return invWindow;
    }

    public void LoadInterface()
    {
        // The InventoryWindow asset must exist, since a null result fails when its bytes are read.
        var interfaceFile = Resources.Load("Interfaces/InventoryWindow", typeof(TextAsset)) as TextAsset;
        var xmlInterfaceFile = new XmlDocument();
        xmlInterfaceFile.Load(new MemoryStream(interfaceFile.bytes));

        var paramElement = PosXml.FindParameter(xmlInterfaceFile.DocumentElement, "background");
        // Each area's fallback builds on earlier ones: with the default 320x200 background, close
        // sits at (290,10), the scroll area is (10,10,145,180) and the inspector (165,10,145,180),
        // to the right of the grid.
        background = PosXml.ReadStyle(paramElement, "style", string.Empty, new GUIStyle(GUI.skin.box));
        backgroundArea = PosXml.ReadRect(paramElement, "area", new Rect(0, 0, 320, 200));

        paramElement = PosXml.FindParameter(xmlInterfaceFile.DocumentElement, "close");
        close = PosXml.ReadStyle(paramElement, "style", string.Empty, new GUIStyle(GUI.skin.button));
        closeArea = PosXml.ReadRect(paramElement, "area", new Rect(backgroundArea.x + backgroundArea.width - 30, 10, 20, 20));

        paramElement = PosXml.FindParameter(xmlInterfaceFile.DocumentElement, "scroll");
        scroll = PosXml.ReadStyle(paramElement, "style", string.Empty, new GUIStyle(GUI.skin.scrollView));
        scrollArea = PosXml.ReadRect(paramElement, "area", new Rect(10, 10, (backgroundArea.width - 30) / 2, backgroundArea.height - 20));
        // columnCount is used as a divisor and as a modulus below, so it must not be zero.
        columnCount = PosXml.ReadInt(paramElement, "columnCount", 4);
        rowCount = PosXml.ReadInt(paramElement, "rowCount", 5);

        paramElement = PosXml.FindParameter(xmlInterfaceFile.DocumentElement, "inspector");
        inspector = PosXml.ReadStyle(paramElement, "style", string.Empty, new GUIStyle(GUI.skin.box));
        inspectorArea = PosXml.ReadRect(paramElement, "area", new Rect(scrollArea.xMax + 10, scrollArea.y, backgroundArea.xMax - scrollArea.xMax - 20, scrollArea.height));

        paramElement = PosXml.FindParameter(xmlInterfaceFile.DocumentElement, "itemButton");
        itemButton = PosXml.ReadStyle(paramElement, "style", string.Empty, new GUIStyle(GUI.skin.button));
        // The size from the grid is the default for the itemSize read from the file.
        itemSize = new Vector2(scrollArea.width / columnCount, scrollArea.height / rowCount);
        // With the fallbacks, 145/4 and 180/5 give items of 36.25 x 36.
        itemSize = PosXml.ReadSize(xmlInterfaceFile.DocumentElement, "itemSize", itemSize);
    }

    public virtual void OnGUI()
    {
        // Depth -1 keeps this window behind layers with lower depth, such as the subtitle window
        // (-2) and the screen fader (-4).
        GUI.depth = -1;

        // background is null before the first load and after Dispose, so either case reloads the
        // layout here.
        if (background == null)
        {
            LoadInterface();
        }
        // A refresh rebuilds and shows the window, also while it is hidden.
        if (refresh)
        {
            Recreate();
            refresh = false;
        }
        if (fader.SetupAlpha())
        {

            // The grid has at least rowCount rows and grows to fit every item: 7 items in 4
            // columns give 6/4 + 1 = 2 rows, so 5 rows stay; 25 items give 7 rows and 28 cells; no
            // items give -1/4 + 1 = 1, as C# division truncates toward zero.
            if (realRowCount < 0)
            {
                realRowCount = rowCount;
                if (((objects.Count - 1) / columnCount) + 1 > realRowCount)
                {
                    realRowCount = ((objects.Count - 1) / columnCount) + 1;

                    if (realRowCount <= 0)
                    {
                        realRowCount = 1;
                    }
                }

                itemCount = realRowCount * columnCount;
                // The scroll content covers the whole grid, so the view scrolls once the rows pass
                // the visible height.
                scrollSize = new Rect(0, 0, (columnCount * itemSize.x), (realRowCount * itemSize.y));
            }

            GUI.Box(backgroundArea, string.Empty, background);

            if (GUI.Button(closeArea, string.Empty, close))
            {
                Dismiss();
            }

            // The position is first moved by PosGuiLayers.ScrollFromInput, then passed through
            // BeginScrollView.
            scrollPosition = PosGuiLayers.ScrollFromInput(scrollArea, scrollPosition, scrollSize.height, true);
            scrollPosition = GUI.BeginScrollView(scrollArea, scrollPosition, scrollSize);

            float x, y;
            x = 0;
            y = 0;
            var nilGuiContent = new GUIContent();

            // Cells are placed row by row: x resets and y steps down at each multiple of
            // columnCount, so with 4 columns cell 5 sits at (itemSize.x, itemSize.y).
            for (var i = 0; i < itemCount; i++)
            {
                if ((i % columnCount) == 0)
                {
                    x = 0;
                    if (i > 0)
                    {
                        y += itemSize.y;
                    }
                }
                else
                {
                    x += itemSize.x;
                }

                GUIContent itemContent;
                // Cells past the item list are drawn disabled and empty to fill the last row and
                // the minimum rows.
                if (i < objects.Count)
                {
                    GUI.enabled = true;
                    itemContent = objectsContent[i];
                }
                else
                {
                    GUI.enabled = false;
                    itemContent = nilGuiContent;
                }

                // A null entry in objectsContent falls back to the empty content.
                if (itemContent == null)
                {
                    itemContent = nilGuiContent;
                }
                GUI.Button(new Rect(x, y, itemSize.x, itemSize.y), itemContent, itemButton);
            }

            GUI.EndScrollView();

            GUI.Box(inspectorArea, string.Empty, inspector);

            fader.ResetAlpha();
        }
    }

    private void Recreate()
    {
        // objects and objectsContent are rebuilt side by side, so index i in one matches index i
        // in the other.
        var origObjects = PosScript.OwnedInventoryItems;
        objects = new List<string>();
        objectsContent = new List<GUIContent>();
        var cm = LogicManager.InterfaceManager.CursorManager;

        foreach (var key in origObjects)
        {
            objects.Add(key);
            // Icons are cursors named "Inventory" plus the item key; when none is found a warning
            // is logged and the button shows the key as text.
            var icon = cm.FindCursor("Inventory" + key);
            if (icon == null)
            {
                Debug.LogWarning(string.Format("Was not able to locate an icon for " + key + "."));
                objectsContent.Add(new GUIContent(key));
            }
            else
            {
                objectsContent.Add(new GUIContent(icon.Normal));
            }
        }

        // Makes OnGUI recompute rows, cell count and scroll size for the new item count.
        realRowCount = -1;

        fader.Show();
    }

    /// <summary>
    /// Defers the rebuild, which also shows the window, to the next OnGUI.
    /// </summary>
    public void Refresh()
    {
        refresh = true;
    }

    public void SlowDismiss()
    {
        Dismiss();
    }

    public void Dismiss()
    {
        // Hide is not called again while the fader reports Hiding.
        if (!fader.Hiding)
        {
            fader.Hide();
        }
    }

    /// <summary>
    /// Drops the loaded styles and item list and marks the layout stale; the next OnGUI reloads the
    /// interface because background is null.
    /// </summary>
    public void Dispose()
    {
        background = null;
        objects = null;
        close = null;
        scroll = null;
        inspector = null;
        itemButton = null;
        realRowCount = -1;
    }

    public void SetItemActions(InventoryItem invItem, IAction lookAction, IAction handAction)
    {
    }

    public void SetCombineAction(InventoryItem oldItem1, InventoryItem oldItem2, InventoryItem newItem, IAction combineAction, bool keepItems)
    {
    }

    public void Clear()
    {
    }

    private static PosUiInventoryWindow invWindow = null;

    protected IList<string> objects;
    protected IList<GUIContent> objectsContent;
    public GUIStyle background, close, scroll, inspector, itemButton;
    public Rect backgroundArea, closeArea, scrollArea, inspectorArea;
    public Vector2 scrollPosition;
    public Rect scrollSize;
    public int columnCount, rowCount;
    /// <summary>
    /// realRowCount below zero means the grid must be laid out again; itemCount is rows times
    /// columns, empty cells included.
    /// </summary>
    protected int realRowCount, itemCount;
    protected Vector2 itemSize;
    protected Fader fader = new Fader(0.25f);

    /// <summary>
    /// Set by Refresh and cleared by the next OnGUI after Recreate.
    /// </summary>
    private bool refresh;
}
