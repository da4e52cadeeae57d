/*
 * Manages a table of row components under one parent. Rows are instantiated from a Resources
 * prefab and kept in the rows list. They are filtered by a case-insensitive substring match on
 * their text fields and sorted by one text column, with a default column as the tie-break. The
 * list order is what counts; SortRows copies it into sibling order so the layout shows it.
 * Subclasses extend the table through its virtual hooks, chiefly SetupTableRow, which CreateRow
 * calls after a row is parented and linked back to this table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GUI2TableManager : MonoBehaviour
{   
    public List<GUI2TableRowManager> rows;
    public Transform rowParent;
    public string rowPrefabName;
    
    [Space]
    public int sortIndex;
    /// <summary>
    /// Multiplier for the comparison result: 1 keeps ascending string order and -1 reverses it.
    /// ToggleSortOrder flips the sign.
    /// </summary>
    public int sortOrder = 1;
    /// <summary>
    /// Column and direction that SortDefault uses to order rows whose sort column compares equal.
    /// </summary>
    public int defaultSortIndex;
    public int defaultSortOrder = 1;

    [Space]
    public string filter;
    /// <summary>
    /// Indices into each row's textFields that FilterList searches. When null or empty, FilterList
    /// fills it once from the non-null fields of the first row and then keeps it.
    /// </summary>
    public List<int> filterFields;


    protected virtual void Start ()
    {
    
    }
    
    protected virtual void Update ()
    {
    
    }


    /// <summary>
    /// Only appends the row; unlike CreateRow, it neither parents the row nor sets its
    /// tableManager.
    /// </summary>
    public virtual void AddRow(GUI2TableRowManager inRow)
    {
        if (rows == null){
            rows = new List<GUI2TableRowManager>();
        }
        
        rows.Add(inRow);
    }

    public virtual void Clear()
    {
        // Walks from the end so that removing index i never shifts the indices still to be
        // visited.
        for (int i = rows.Count-1; i >= 0; i--){
            RemoveRow(i);
        }
    }

    public virtual GUI2TableRowManager CreateRow(string inName)
    {
        return CreateRow(inName, rowPrefabName);
    }
    
    public virtual GUI2TableRowManager CreateRow(string inName, string inPrefabName)
    {
        GameObject newGameObject = null;
        
        GUI2TableRowManager rowManager = null;
        
        // The path is relative to a Resources folder, so the prefab must sit under
        // Resources/DynamicLoad. A missing asset leaves rowManager null, and the method logs and
        // returns null.
        UnityEngine.Object prefabAsset = Resources.Load("DynamicLoad/" + inPrefabName);
        if (prefabAsset != null){
            newGameObject = Instantiate(prefabAsset) as GameObject;
            newGameObject.name = inName;
        
            // Passing false keeps the prefab's local position, rotation and scale instead of
            // preserving its world transform under the new parent.
            newGameObject.transform.SetParent(rowParent, false);
        
            rowManager = newGameObject.GetComponent<GUI2TableRowManager>();
            // The back-reference is set before SetupTableRow so that subclass setup can reach this
            // table.
            rowManager.tableManager = this;
        
            SetupTableRow(newGameObject);
            
            rows.Add(rowManager);
        } else {
            Debug.LogError("Error, could not instantiate resource object " + inPrefabName);
        }
        
        return rowManager;
    }
    
    public void FilterList()
    {
        if (filterFields == null || filterFields.Count <= 0){
            filterFields = new List<int>();
            if (rows != null && rows.Count > 0){
                for (int i = 0; i < rows[0].textFields.Count; i++){
                    if (rows[0].textFields[i] != null){
                        filterFields.Add(i);
                    }
                }
            }
        }    

        bool showAll = true;
        // A null or empty filter shows every row; the inner loop then never runs because show
        // starts true.
        if (filter != null && ! filter.Equals(string.Empty)){
            showAll = false;
        }

        for (int i = 0; i < rows.Count; i++){
            bool show = showAll;
            for (int j = 0; j < filterFields.Count && ! show; j++){
                // Case-insensitive substring test: filter "ab" matches a field reading "Abc"
                // because "abc" contains "ab". One matching field is enough to show the row.
                if (rows[i].textFields[filterFields[j]].textField.text.ToLower().Contains(filter.ToLower())){
                    show = true;
                }
            }
        
            if (show){
                rows[i].gameObject.SetActive(true);
            } else {
                rows[i].gameObject.SetActive(false);
            }
        }
    }
    
    public void FilterList(string inFilter)
    {
        filter = inFilter;
        FilterList();
    }

    /// <summary>
    /// Filters on one column only and ignores filter and filterFields. An empty inFilter shows
    /// every row because every string contains the empty string.
    /// </summary>
    public void FilterList(int inIndex, string inFilter)
    {
        for (int i = 0; i < rows.Count; i++){
            if (rows[i].textFields[inIndex].textField.text.ToLower().Contains(inFilter.ToLower())){
                rows[i].gameObject.SetActive(true);
            } else {
                rows[i].gameObject.SetActive(false);
            }
        }
    }

    public virtual int GetRowIndex(GUI2TableRowManager inRow)
    {
        int returnIndex = -1;
        
        // Stops at the first reference match and returns -1 when the row is not in the list.
        for (int i = 0; i < rows.Count && returnIndex < 0; i++){
            if (rows[i] == inRow){
                returnIndex = i;
            }
        }
        
        return returnIndex;
    }
    
    public virtual void RemoveRow(int inIndex)
    {
        // Unity's Destroy takes effect at the end of the frame, while the list entry is removed at
        // once.
        Destroy(rows[inIndex].gameObject);
        rows.RemoveAt(inIndex);
    }

    public void SetHighlightedRow(int inIndex)
    {
    }

    public virtual void SetTableRowTextColor(GUI2TableRowManager inRow, Color inColor)
    {
    }

    /// <summary>
    /// The default coroutine yields once and does nothing else.
    /// </summary>
    public virtual IEnumerator SetButtonClickEvents(GameObject inButton, int inValue)
    {
        yield return true;
    }

    protected virtual void SetupTableRow(GameObject inRow)
    {
        //do nothing here, setup callbacks, etc on sub-classes
    }

    public virtual void SortByTextfield(int inIndex)
    {
        // Choosing the current column flips the direction; a new column starts ascending. With
        // sortIndex 2 and sortOrder 1, SortByTextfield(2) leaves order -1, then SortByTextfield(3)
        // gives column 3 with order 1.
        if (inIndex == sortIndex){
            ToggleSortOrder();
        } else {
            sortOrder = 1;
        }
        sortIndex = inIndex;
        SortTable();
    }

    protected virtual int SortDefault(GUI2TableRowManager p1, GUI2TableRowManager p2)
    {
        // string.CompareTo is culture-sensitive; multiplying by the ±1 order sets the direction.
        return p1.textFields[defaultSortIndex].textField.text.CompareTo(p2.textFields[defaultSortIndex].textField.text) * defaultSortOrder;
    }
    
    protected virtual int SortByTextField(GUI2TableRowManager p1, GUI2TableRowManager p2)
    {
        return p1.textFields[sortIndex].textField.text.CompareTo(p2.textFields[sortIndex].textField.text) * sortOrder;
    }
    
    public virtual void ToggleSortOrder()
    {
        sortOrder = sortOrder * -1;
    }

    public virtual void SortRows()
    {
        for (int i = 0; i < rows.Count; i++){
            // Moving each row to last place in list order makes sibling order equal list order.
            // For [A, B, C], A goes last, then B after it, then C, giving A, B, C.
            rows[i].transform.SetAsLastSibling();
        }
    }

    public virtual void SortTable()
    {
        // One comparison with the default sort as its tie-break: List.Sort is not stable.
        rows.Sort((p1, p2) =>
        {
            int result = SortByTextField(p1, p2);
            return result != 0 ? result : SortDefault(p1, p2);
        });
        
        SortRows();
    }

}
