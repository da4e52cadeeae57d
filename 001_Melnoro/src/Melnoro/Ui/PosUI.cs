namespace Melnoro.Ui {
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// An OnGUI-based UI base class.
    /// </summary>
    public abstract class PosUI {
        /// <summary>
        /// Default style for ListBoxes.
        /// </summary>
        protected static GUIStyle listBoxDefaultStyle = null;

        /// <summary>
        /// The style for a selected element in a ListBox.
        /// </summary>
        protected static GUIStyle listBoxSelectedStyle;

        /// <summary>
        /// Weak reference to the last list element that was clicked on.
        /// </summary>
        protected static System.WeakReference lastClicked;

        /// <summary>
        /// Element that is being edited, or null.
        /// </summary>
        protected static object editing;

        /// <summary>
        /// Text of the element that is being edited.
        /// </summary>
        protected static string editingText;

        /// <summary>
        /// Default style for MultiSelectListBoxes.
        /// </summary>
        protected static GUIStyle multiSelectListBoxDefaultStyle = null;

        /// <summary>
        /// The style for a selected element in a MultiSelectListBox.
        /// </summary>
        protected static GUIStyle multiSelectListBoxSelectedStyle;

        /// <summary>
        /// Weak reference to the last multi select list element that was clicked on.
        /// </summary>
        protected static System.WeakReference multiSelectLastClicked;

        /// <summary>
        /// Element that is being edited in the multi select list, or null.
        /// </summary>
        protected static object multiSelectEditing;

        /// <summary>
        /// Text of the element that is being edited in the multi select list.
        /// </summary>
        protected static string multiSelectEditingText;

        /// <summary>
        /// Control name of the swipe scroll area the user is dragging on, or null.
        /// </summary>
        private static string SwipeScrolling;

        /// <summary>
        /// Custom event type that a mouse up is remapped to while swipe scrolling.
        /// </summary>
        public const EventType SwipeMouseUp = (EventType)(61440);

        /// <summary>
        /// Custom event type that a mouse drag is remapped to while swipe scrolling.
        /// </summary>
        public const EventType SwipeMouseDrag = (EventType)(61441);

        /// <summary>
        /// This class is abstract and can only be subclassed.
        /// </summary>
        protected PosUI() {}

        /// <summary>
        /// Text field with a control so that it can be highlighted. GUILayout version.
        /// </summary>
        /// <param name="name">The name of the control for highlighting.</param>
        /// <param name="content">The content of the text field.</param>
        /// <param name="maxLength">The length of the textbox.</param>
        /// <param name="style">The GUIStyle to use.</param>
        /// <param name="options">The options for the layout.</param>
        /// <param name="editor">Outputs the corresponding text editor.</param>
        /// <returns>The content string possibly changed by user.</returns>
        public static string TextField(string name, string content, int maxLength, GUIStyle style, GUILayoutOption[] options, out TextEditor editor) {
            GUI.SetNextControlName(name);
            content = GUILayout.TextField(content, maxLength, style, options);
            if (GUI.GetNameOfFocusedControl() == name) {
                editor = (TextEditor) GUIUtility.GetStateObject(typeof(TextEditor), GUIUtility.keyboardControl);
            } else {
                editor = null;
            }
            return content;
        }

        /// <summary>
        /// Text field with autocomplete and a control so tho it can be highlighted. GUILayout version.
        /// </summary>
        /// <param name="name">The name of the control for highlighting.</param>
        /// <param name="content">The content of the text field.</param>
        /// <param name="values">The autocomplete candidates.</param>
        /// <param name="maxLength">The length of the textbox.</param>
        /// <param name="style">The GUIStyle to use.</param>
        /// <param name="options">The options for the layout.</param>
        /// <returns>The content string possibly changed by user.</returns>
        public static string AutocompleteField(string name, string content, IList<string> values,
                                               int maxLength, GUIStyle style, GUILayoutOption[] options) {
            TextEditor editor;
            Event current = Event.current;
            EventType type = current.type;
            // The event type is read before drawing the field because the text field may consume
            // the event, and after that the key checks below could no longer see it.
            string typed = TextField(name, content, maxLength, style, options, out editor);
            // The editor is non-null only while this field has keyboard focus, so autocomplete
            // only reacts to keys typed into this field.
            if (editor != null && type == EventType.KeyDown) {
                int n = PosUnityHelper.GetTextEditorText(editor).Length;
                int pos = PosUnityHelper.GetTextPosition(editor);
                // Deleting, tabbing, line breaks and a caret at the start return the text
                // unchanged, so a user erasing text is never refilled with a completion.
                if (current.keyCode == KeyCode.Backspace || current.keyCode == KeyCode.Delete
                    || current.keyCode == KeyCode.Tab || current.character == '\t'
                    || current.character == '\r' || current.character == '\n' || current.character == '\b'
                    || pos == 0) {
                    return typed;
                }
                // Completion runs only on Return with the caret after the last character. A caret
                // in mid-text leaves the typed text alone.
                if (pos == n && current.keyCode == KeyCode.Return) { //autofill only when at the very end
                    // An exact candidate match is kept as typed, even if a longer candidate shares
                    // it as a prefix.
                    if (values.Contains(typed)) { //user typed exact match ats end
                        return typed;
                    }
                    // The loop does not stop at the first match, so each prefix match overwrites
                    // the previous one and the last matching candidate in list order is applied.
                    // For example, typing "ab" against ["abc", "abd"] yields "abd".
                    foreach (string value in values) {
                        if (value.StartsWith(typed, System.StringComparison.InvariantCultureIgnoreCase)) {
                            PosUnityHelper.SetTextEditorText(editor, value);
                            // The selection runs from the typed length to the end of the
                            // completion, so typing "ab" completed to "abd" selects only "d".
                            PosUnityHelper.SetTextPosition(editor, typed.Length, value.Length); //highlight new part
                            typed = value;
                        }
                    }
                }
            }
            return typed;
        }

        /// <summary>
        /// Text field with autocomplete and a control so tho it can be highlighted. GUILayout version.
        /// </summary>
        /// <param name="name">The name of the control for highlighting.</param>
        /// <param name="content">The content of the text field.</param>
        /// <param name="values">The autocomplete candidates.</param>
        /// <returns>The content string possibly changed by user.</returns>
        public static string AutocompleteField(string name, string content, IList<string> values) {
            // A maxLength of -1 places no limit on the text length, and a null option array adds
            // no layout options.
            return AutocompleteField(name, content, values, -1, GUI.skin.textField, null);
        }

        /// <summary>
        /// Lazy-initialize the styles used by the PosUI list boxes.
        /// </summary>
        protected static void ListBoxInit() {
            // Both styles are created together, so checking the default style alone shows whether
            // initialisation has run. This needs GUI.skin, so it must be called from inside OnGUI.
            if (listBoxDefaultStyle != null) {
                return;
            }
            listBoxDefaultStyle = new GUIStyle(GUI.skin.label);
            listBoxSelectedStyle = new GUIStyle(listBoxDefaultStyle);

            // A 1x1 clamped texture filled with the skin's selection colour stretches over the
            // whole label, which gives the selected row a solid background.
            Texture2D tex = new Texture2D(1, 1);
            tex.wrapMode = TextureWrapMode.Clamp;
            tex.SetPixel(0, 0, GUI.skin.settings.selectionColor);
            tex.Apply();
            listBoxSelectedStyle.normal.background = tex;
        }

        /// <summary>
        /// Makes a list box.
        /// </summary>
        /// <typeparam name="T">The type of the list elements.</typeparam>
        /// <param name="list">The elements of the list.</param>
        /// <param name="selected">The currently selected element or null.</param>
        /// <param name="d">The delegate that handles e.g. displaying of list elements.</param>
        /// <returns>The new selection (can be unchanged).</returns>
        public static T SelectList<T>(IEnumerable<T> list, T selected, IPosListBoxDelegate<T> d) {
            ListBoxInit();
            // A null list draws nothing and returns the selection unchanged.
            if (list == null) {
                return selected;
            }
            Event current = Event.current;
            EventType type = current.type;
            bool keepEditing = false;
            // The click and Return flags are taken once per event, before any control can consume
            // that event.
            bool isClick = current.isMouse && current.button == 0;
            bool isReturn = current.isKey && current.keyCode == KeyCode.Return;
            float height = 0;
            foreach (T element in list) {
                bool isSelected = d.Compare(selected, element);
                // The item being renamed is matched by reference, not by d.Compare. It is drawn as
                // an edit field in place of its button and does not add to the running height.
                if (ReferenceEquals(editing, element)) {
                    editingText = d.EditText(editingText);
                    keepEditing = true;
                    // If the edit field consumed this click, the click is not treated as a click
                    // elsewhere, so the rename is not committed.
                    if (current.type == EventType.Used) {
                        isClick = false;
                    }
                } else {
                    GUIContent content = d.Display(element);
                    // The height is measured at a width of 2000 so that labels are not wrapped,
                    // and 2 is added for row spacing. Scrolling therefore assumes one line per
                    // row.
                    float elemHeight = listBoxDefaultStyle.CalcHeight(content, 2000) + 2;
                    if (isSelected) { //scroll view if the selected element is out of bounds
                        // height is the top of this row in content space. For example, with a row
                        // top of 100 and a scroll of 120 the row is hidden above, so the scroll
                        // becomes 100. With a window of 200, a row height of 20, a row top of 300
                        // and a scroll of 50, the bottom edge is at 270, which is past 200, so the
                        // scroll becomes 300 - 200 + 20 = 120.
                        if (height - d.GetScrollPos().y < 0) {
                            d.SetScrollPos(new Vector2(0, height));
                        } else if (height - d.GetScrollPos().y + elemHeight > d.GetWindowHeight()) {
                            d.SetScrollPos(new Vector2(0, height - d.GetWindowHeight() + elemHeight));
                        }
                    }
                    height += elemHeight;
                    // The label text doubles as the control name, so FocusControl below can put
                    // focus on this row. Rows with the same text share that name.
                    GUI.SetNextControlName(content.text);
                    if (GUILayout.Button(content, isSelected ? listBoxSelectedStyle : listBoxDefaultStyle)) {
                        // A right button press goes to the context menu and never changes the
                        // selection.
                        if (type == EventType.ContextClick || current.button == 1) {
                            d.ContextMenu(element);
                        } else if (isClick) {
                            // A rename starts only when the same element that was clicked last is
                            // clicked again with a single click. A double click (clickCount 2)
                            // never starts a rename. A WeakReference is used so that this static
                            // field does not keep a removed element alive.
                            if (lastClicked != null && ReferenceEquals(lastClicked.Target, element)) {
                                if (Event.current.clickCount < 2 && d.CanRename(element)) {
                                    editing = element;
                                    editingText = content.text;
                                    GUI.FocusControl(content.text);
                                    d.Repaint();
                                }
                            }
                            lastClicked = new System.WeakReference(element);
                            selected = element;
                        }
                    }
                }
            }
            // The rename is committed by a left click or Return that the edit field did not
            // consume. Any other event keeps editing open.
            if (keepEditing) {
                if (isClick || isReturn) {
                    if (editing != null) {
                        // editing is static and shared by every SelectList call, so the cast
                        // assumes that the element being edited belongs to a list of this T.
                        d.Rename((T) editing, editingText);
                        d.Repaint();
                        editing = null;
                        editingText = null;
                    }
                }
            }
            return selected;
        }

        /// <summary>
        /// Loads a level, passing through an empty level first to free memory.
        /// </summary>
        public static void LoadLevel(string levelName, bool destroyMusic)
        {
            // Music is destroyed only when moving to a different level. Reloading the current
            // level keeps it playing.
            if (destroyMusic && SceneMusicProtector.Instance != null && !PosUnityHelper.GetLoadedLevelName().Equals(levelName))
            {
                SceneMusicProtector.Instance.DestroyMusic();
            }
            // Memory-low listeners are notified before collection, so that anything they release
            // can be collected below.
            Melnoro.Utilities.MemoryManager.SendMemoryLow();
            System.GC.Collect();
            // A scene named "Empty" must be in the build settings. Loading it between levels
            // unloads the old scene before the new one is requested.
            UnityEngine.Application.LoadLevel("Empty");
            System.GC.Collect();
            // Waiting for finalizers lets objects whose release depends on a finalizer finish
            // before the next level loads.
            System.GC.WaitForPendingFinalizers(); 
            Application.LoadLevel(levelName);
        }

        /// <summary>
        /// Lazy-initialize the styles used by the PosUI multi select list boxes.
        /// </summary>
        protected static void MultiSelectListBoxInit() {
            // This guard and the texture work follow the same pattern as ListBoxInit, but the
            // styles are separate, so changing one list's look does not affect the other.
            if (multiSelectListBoxDefaultStyle != null) {
                return;
            }
            multiSelectListBoxDefaultStyle = new GUIStyle(GUI.skin.label);
            multiSelectListBoxSelectedStyle = new GUIStyle(multiSelectListBoxDefaultStyle);

            Texture2D tex = new Texture2D(1, 1);
            tex.wrapMode = TextureWrapMode.Clamp;
            tex.SetPixel(0, 0, GUI.skin.settings.selectionColor);
            tex.Apply();
            multiSelectListBoxSelectedStyle.normal.background = tex;
        }

        /// <summary>
        /// Makes a multi select list box.
        /// </summary>
        /// <typeparam name="T">The type of the list elements.</typeparam>
        /// <param name="list">The elements of the list.</param>
        /// <param name="selected">The currently selected elements.</param>
        /// <param name="d">The delegate that handles e.g. displaying of list elements.</param>
        /// <returns>The new selections (can be unchanged).</returns>
        public static List<T> MultiSelectList<T>(IEnumerable<T> list, List<T> selected, IPosMultiSelectListBoxDelegate<T> d) {
            MultiSelectListBoxInit();
            if (list == null) {
                return selected;
            }
            Event current = Event.current;
            EventType type = current.type;
            bool keepEditing = false;
            bool isClick = current.isMouse && current.button == 0;
            bool isReturn = current.isKey && current.keyCode == KeyCode.Return;
            float height = 0;
            foreach (T element in list) {
                // Selection uses List.Contains, meaning the element's default equality, not
                // d.Compare, which only the shift range uses.
                bool isSelected = selected.Contains(element);
                if (ReferenceEquals(multiSelectEditing, element)) {
                    multiSelectEditingText = d.EditText(multiSelectEditingText);
                    keepEditing = true;
                    if (current.type == EventType.Used) {
                        isClick = false;
                    }
                } else {
                    GUIContent content = d.Display(element);
                    float elemHeight = multiSelectListBoxDefaultStyle.CalcHeight(content, 2000) + 2;
                    if (isSelected) { //scroll view if the selected element is out of bounds
                        if (height - d.GetScrollPos().y < 0) {
                            d.SetScrollPos(new Vector2(0, height));
                        } else if (height - d.GetScrollPos().y + elemHeight > d.GetWindowHeight()) {
                            d.SetScrollPos(new Vector2(0, height - d.GetWindowHeight() + elemHeight));
                        }
                    }
                    height += elemHeight;
                    GUI.SetNextControlName(content.text);
                    if (GUILayout.Button(content, isSelected ? multiSelectListBoxSelectedStyle : multiSelectListBoxDefaultStyle)) {
                        if (type == EventType.ContextClick || current.button == 1) {
                            d.ContextMenu(element);
                        } else if (isClick) {
                            // Ctrl toggles a single element and leaves the other selections as
                            // they are.
                            if (current.control) {
                                if (!selected.Contains(element)) {
                                    selected.Add(element);
                                } else {
                                    selected.Remove(element);
                                }
                            } else if (current.shift) {
                                // The shift anchor is the last entry in selected, which is the
                                // element most recently added.
                                if (selected.Count > 0) {
                                    T old = selected[selected.Count - 1];
                                    selected.Clear();
                                    bool fill = false;
                                    foreach (T elem in list) {
                                        // Each endpoint flips fill, so the elements between the
                                        // anchor and the clicked element are added in list order,
                                        // with both endpoints included.
                                        if (d.Compare(element, elem) || d.Compare(old, elem)) {
                                            selected.Add(elem);
                                            fill = !fill && !(d.Compare(element, elem) && d.Compare(old, elem));
                                        } else if (fill) {
                                            selected.Add(elem);
                                        }
                                    }
                                } else {
                                    selected.Add(element);
                                }
                            } else {
                                // A plain click replaces the whole selection with this element. A
                                // repeated single click on it starts a rename, as in SelectList.
                                if (multiSelectLastClicked != null && ReferenceEquals(multiSelectLastClicked.Target, element)) {
                                    if (Event.current.clickCount < 2 && d.CanRename(element)) {
                                        multiSelectEditing = element;
                                        multiSelectEditingText = content.text;
                                        GUI.FocusControl(content.text);
                                        d.Repaint();
                                    }
                                }
                                multiSelectLastClicked = new System.WeakReference(element);
                                selected.Clear();
                                selected.Add(element);
                            }
                        }
                    }
                }
            }
            // The commit follows the same rule as SelectList but uses the multi-select editing
            // state, so one list can be renaming while the other is not.
            if (keepEditing) {
                if (isClick || isReturn) {
                    if (multiSelectEditing != null) {
                        d.Rename((T) multiSelectEditing, multiSelectEditingText);
                        d.Repaint();
                        multiSelectEditing = null;
                        multiSelectEditingText = null;
                    }
                }
            }
            return selected;
        }

        /// <summary>
        /// Calculates the transformation matrix of the GUI, in order fill a designed for resolution,
        /// scaling to the current screen.
        /// </summary>
        /// <param name="designWidth">The designed for screen width.</param>
        /// <param name="designHeight">The designed for screen height.</param>
        /// <param name="direction">The scaling direction.</param>
        /// <returns>The transformation matrix of the GUI.</returns>
        public static Matrix4x4 CalculateScalingMatrix(float designWidth, float designHeight, ScalingDirection direction) {
            return CalculateScalingMatrix(designWidth, designHeight, direction, Screen.width, Screen.height);
        }

        /// <summary>
        /// Calculates the transformation matrix of the GUI, in order fill a designed for resolution,
        /// scaling to a given screen size.
        /// </summary>
        /// <param name="designWidth">The designed for screen width.</param>
        /// <param name="designHeight">The designed for screen height.</param>
        /// <param name="direction">The scaling direction.</param>
        /// <param name="screenWidth">The target screen width.</param>
        /// <param name="screenHeight">The target screen height.</param>
        /// <returns>The transformation matrix of the GUI.</returns>
        public static Matrix4x4 CalculateScalingMatrix(float designWidth, float designHeight, ScalingDirection direction, float screenWidth, float screenHeight) {
            Matrix4x4 matrix = new Matrix4x4();
            float scale, scaledWidth, scaledHeight;
            // Auto picks the axis that fits the screen. For a design of 800x600 on a screen of
            // 800x1200, hScale is 1 and vScale is 2. Scaling by height would be 1600 wide, so
            // Horizontal is chosen. On a 1600x600 screen hScale is 2, which is not less, so
            // Vertical is chosen.
            if (direction == ScalingDirection.Auto) {
                float hScale = screenWidth / designWidth;
                float vScale = screenHeight / designHeight;
                float vMaxWidth = designWidth * vScale;
                float vMaxHeight = designHeight * vScale;
                if (hScale < vScale && (vMaxWidth > screenWidth || vMaxHeight > screenHeight)) {
                    direction = ScalingDirection.Horizontal;
                } else {
                    direction = ScalingDirection.Vertical;
                }
            }
            // Only one axis follows the screen and the other keeps the design aspect ratio, so the
            // content is never stretched. Unknown values fall back to Horizontal.
            switch (direction) {
                case ScalingDirection.Horizontal:
                default:
                    scale = designHeight / designWidth;
                    scaledHeight = screenWidth * scale;
                    scaledWidth = screenWidth;
                    break;
                case ScalingDirection.Vertical:
                    scale = designWidth / designHeight;
                    scaledHeight = screenHeight;
                    scaledWidth = screenHeight * scale;
                    break;
            }
            // The scaled design is centred. For a design of 800x600 scaled vertically on 1600x600,
            // the width is 800, so the x offset is 400 and the scale is 1. For 800x1200 scaled
            // horizontally, the height is 600, so the y offset is 300.
            matrix.SetTRS(new Vector3((screenWidth - scaledWidth) / 2, (screenHeight - scaledHeight) / 2, 0), 
                Quaternion.identity, new Vector3(scaledWidth / designWidth, scaledHeight / designHeight, 1));
            return matrix;
        }

        /// <summary>
        /// Applies the a scaling transformation matrix to a rect.
        /// </summary>
        /// <param name="m">The transformation matrix.</param>
        /// <param name="r">The element to transform.</param>
        /// <returns>The transformed rect.</returns>
        public static Rect MultiplyRect(Matrix4x4 m, Rect r)
        {
            // Only the two opposite corners are mapped, which holds for the scale-and-translate
            // matrices built above but not for rotated ones.
            Vector3 v1 = new Vector3(r.xMin, r.yMin);
            Vector3 v2 = new Vector3(r.xMax, r.yMax);
            Vector3 v1m = m.MultiplyPoint(v1);
            // The min edges are set before the max edges from the original corners, so each edge
            // is placed from its own transformed corner.
            r.xMin = v1m.x;
            r.yMin = v1m.y;
            v1m = m.MultiplyPoint(v2);
            r.xMax = v1m.x;
            r.yMax = v1m.y;
            return r;
        }

        /// <summary>
        /// Extracts the vertical scroll delta from an Event, preferring touch input
        /// when present.
        /// </summary>
        /// <param name="ev">The GUI Event being processed.</param>
        /// <returns>The vertical delta.</returns>
        protected static float GetDelta(Event ev) {
            // When touches are present, the first touch's delta is used instead of the mouse
            // delta, because touch moves and the mouse delta can differ.
            Touch[] touches = Input.touches;
            if (touches != null && touches.Length > 0) {
                return touches[0].deltaPosition.y;
            }
            return ev.delta.y;
        }

        /// <summary>
        /// Begin a swipe (touch/drag) scroll view.
        /// A drag inside the rect scrolls the view and records controlName;
        /// remapped drag events for the same control keep scrolling it.
        /// </summary>
        /// <param name="controlName">Unique id for the scroll area.</param>
        /// <param name="rect">On-screen rect of the scroll view.</param>
        /// <param name="pos">Current scroll position.</param>
        /// <param name="viewport">Content viewport rect (matches GUI.BeginScrollView).</param>
        /// <returns>The updated scroll position.</returns>
        public static Vector2 BeginSwipeScrollView(string controlName, Rect rect, Vector2 pos, Rect viewport) {
            Event current = Event.current;
            if (current.type == EventType.MouseDrag) {
                if (rect.Contains(current.mousePosition)) {
                    // The scroll position is kept between viewport.yMin and viewport.yMax, so a
                    // swipe cannot scroll past the content rect.
                    pos.y = Mathf.Clamp(pos.y + GetDelta(current), viewport.yMin, viewport.yMax);
                    SwipeScrolling = controlName;
                    // The drag is consumed so that controls inside the view do not also react to
                    // it. Recording the name lets later remapped drags continue this swipe after
                    // the pointer leaves the rect.
                    current.Use();
                }
            } else if ((int) current.type == (int) SwipeMouseDrag && controlName == SwipeScrolling) {
                pos.y = Mathf.Clamp(pos.y + GetDelta(current), viewport.yMin, viewport.yMax);
            }
            // The control name is set just before BeginScrollView, so that the name applies to the
            // scroll view.
            GUI.SetNextControlName(controlName);
            return GUI.BeginScrollView(rect, pos, viewport);
        }

        public static void EndSwipeScrollView() {
            GUI.EndScrollView();
        }

        /// <summary>
        /// While a swipe scroll is active, remaps mouse up and mouse drag events
        /// to the custom swipe event types so other controls do not react to them.
        /// A mouse up ends the swipe scroll.
        /// </summary>
        public static void HandleSwipeOverride() {
            if (SwipeScrolling != null) {
                Event current = Event.current;
                // Mouse up ends the swipe but is still remapped, so the button under the finger
                // does not fire on release. Only controls handled after this call in the same
                // event see the remapped type.
                if (current.type == EventType.MouseUp) {
                    SwipeScrolling = null;
                    current.type = (EventType) SwipeMouseUp;
                } else if (current.type == EventType.MouseDrag) {
                    current.type = (EventType) SwipeMouseDrag;
                }
            }
        }
    }
}
