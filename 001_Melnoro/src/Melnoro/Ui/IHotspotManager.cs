/*
 * Contract for drawing anchored hotspot text and hotspot-styled rects, looking up background style
 * names by index or a default index, two window-selecting calls and a Reset.
 */
using UnityEngine;

namespace Melnoro.Ui
{
    public interface IHotspotManager
    {
        void DrawHotspot(string text, Vector3 position, TextAnchor anchor);
        void UseHotspotsAndTooltipsWindow();
        void UseDialogNoteWindow();
        void DrawHotspotCloseButton(Rect rect);
        void DrawHotspotChatterRect(Rect r);
        void DrawHotspotStatsRect(Rect r);
        void DrawHotspotBackground(Rect rect, string name = null, int defaultIndex = 0);
        void DrawDotsBackground(Rect rect);
        string GetHotspotBackgroundName(int index);
        int GetDefaultHotspotBackgroundIndex();
        void Reset();
    }
}
