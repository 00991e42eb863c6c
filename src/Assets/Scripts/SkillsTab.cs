/*
 * Shows the skill catalogue as a tree you can browse, a panel of skills currently being learned,
 * and a short name search. Navigation state lives in _currentNodeId and _parentNodeId.
 * NodeSelected, UpToParentLevel and FindItemButtonClick change that state, then ClearUI destroys
 * the spawned rows and UpdateUI rebuilds them from MainController.SkillsHierarchy and
 * MainDataModel. Every pauseTime seconds, Update refreshes the remaining time and progress bar on
 * the existing rows. Clicking an item opens an info panel whose buttons send learning-queue
 * commands to the app server. The load button opens a storage picker, and the chosen item is
 * checked before a load command is sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SqlAdapter;
using UnityEngine;
using UnityEngine.UI;

internal class SkillsTab : TabUI
{
    /// <summary>
    /// Rows in the learning panel, built by UpdateUI in the same order as
    /// MainDataModel.CurrentLearningUserSkills, so index i of each list refers to the same skill.
    /// </summary>
    private List<GameObject> _learningSkillsUIList = new List<GameObject>();
    /// <summary>
    /// Rows in the hierarchy form, built in the order of _hierarchyItems at the last rebuild.
    /// </summary>
    private List<GameObject> _hierarchyItemsUIList = new List<GameObject>();

    /// <summary>
    /// Static, so the value is shared by every instance of the tab. Find sets it from the search
    /// text, FindItemButtonClick resets it to Hierarchy, and UpdateTab hides the hierarchy form in
    /// the Find and FoundedItems states.
    /// </summary>
    internal static MarketStateEnum MarketState = MarketStateEnum.Hierarchy;
    public static string NotificationText = String.Empty;

    /// <summary>
    /// Indexed 0 to 3 by Find and UpdateTab, so it needs at least four entries: element 0 is the
    /// result block as a whole and elements 1 to 3 each hold one match.
    /// </summary>
    [SerializeField]
    private List<GameObject> _findItemsList;
    [SerializeField]
    private GameObject _itemPrefab;
    [SerializeField]
    private GameObject _learningSkillPrefab;
    [SerializeField]
    private GameObject _hierarchyForm;
    [SerializeField]
    private GameObject _learningSkillsForm;
    [SerializeField]
    private InputField _marketFindInputField;
    [SerializeField]
    private Button _upToParentLevelButton;
    [SerializeField]
    private Button _findButton;
    [SerializeField]
    private Text _currentNodeText;
    [SerializeField]
    private Scrollbar _hierarchyFormScroll;
    [SerializeField]
    private Scrollbar _learningSkillFormScroll;
    [SerializeField]
    private Button _loadSkillButton;
    [SerializeField]
    private GameObject _learningSkillsPanel;

    private RectTransform _hierarchyFormRect;
    private RectTransform _learningFormRect;

    private const int ItemsOnRowCount = 4;
    private const float RowDelta = 135;
    private const float ColumnDelta = 120;
    /// <summary>
    /// Seconds between progress refreshes in Update; nextTime holds the Time.time at which the next
    /// refresh is due.
    /// </summary>
    private float pauseTime = 1.0f;
    private float nextTime;
    /// <summary>
    /// Form heights recorded in InitTab; UpdateUI only ever grows a form above these values and
    /// otherwise restores them.
    /// </summary>
    private float _hierarchyFormStartHeight;
    private float _learningFormStartHeight;
    /// <summary>
    /// The whole skill tree as a flat list whose nodes link through ParentId; nodes at the top
    /// level have ParentId -1.
    /// </summary>
    private List<ItemHierarchy> _hierarchyForTab { get { return MainController.SkillsHierarchy; } }
    private List<ItemHierarchy> _currentLevelHierarchyItems = new List<ItemHierarchy>();
    /// <summary>
    /// Re-evaluated on every read. At the top level (-1) every child is kept; deeper down, a node
    /// is kept only if some user skill name, up to its first '#', equals the node name, e.g. user
    /// skill "Mining#x" keeps node "Mining".
    /// </summary>
    private List<ItemHierarchy> _hierarchyItems { get { return _currentLevelHierarchyItems.Where(s => _currentNodeId == -1 || MainDataModel.UserSkills.FirstOrDefault(u => u.SkillName.Split('#')[0] == s.NodeName) != null).ToList(); } }
    /// <summary>
    /// -1 stands for the top level, which matches the ParentId of the root children in the query in
    /// UpdateUI.
    /// </summary>
    private int _currentNodeId = -1;
    private int _parentNodeId = -1;

    public override FastUIType TabType
    {
        get
        {
            return FastUIType.Skills;
        }
    }

    public override void InitTab(TabTitleButton tabTitleButton)
    {
        base.InitTab(tabTitleButton);
        _hierarchyFormRect = _hierarchyForm.GetComponent<RectTransform>();
        // Heights must be captured before the first UpdateTab, because UpdateUI compares the
        // needed height against them.
        _hierarchyFormStartHeight = _hierarchyFormRect.sizeDelta.y;
        _learningFormRect = _learningSkillsForm.GetComponent<RectTransform>();
        _learningFormStartHeight = _learningFormRect.sizeDelta.y;
        NeedUpdate = true;
        UpdateTab();
    }

    public override void UpdateTab()
    {
        if (NeedUpdate)
        {
            NeedUpdate = false;
            // Loading reads station storage, so the load button is shown only while the character
            // is docked.
            _loadSkillButton.gameObject.SetActive(MainDataModel.CurrentCharacter.InStation);
            _findButton.gameObject.SetActive(MarketState == MarketStateEnum.FoundedItems);

            ClearUI();
            _hierarchyForm.gameObject.SetActive(MarketState != MarketStateEnum.Find && MarketState != MarketStateEnum.FoundedItems);
            if (MarketState != MarketStateEnum.Find && MarketState != MarketStateEnum.FoundedItems)
            {
                // Outside the search states every search row, including the block at index 0, is
                // hidden.
                _findItemsList[0].gameObject.SetActive(false);
                _findItemsList[1].gameObject.SetActive(false);
                _findItemsList[2].gameObject.SetActive(false);
                _findItemsList[3].gameObject.SetActive(false);
            }
            UpdateUI();
        }
    }


    /// <summary>
    /// Only one parent id is stored, so after moving up, the new parent is looked up in the tree by
    /// the new current id. At the top level only the rebuild happens. The button is hidden first
    /// and UpdateUI shows it again if the new node is not the top level.
    /// </summary>
    public void UpToParentLevel()
    {
        _upToParentLevelButton.gameObject.SetActive(false);
        if (_currentNodeId != -1)
        {
            _currentNodeId = _parentNodeId;
            if (_parentNodeId != -1)
            {
                // Example: at node 7 with parent 3, where node 3 has ParentId -1, the current node
                // becomes 3 and the parent becomes -1.
                _parentNodeId = _hierarchyForTab.FirstOrDefault(item => item.Id == _currentNodeId).ParentId;
            }
        }
        ClearUI();
        UpdateUI();
    }

    public void ResetFind()
    {
        _marketFindInputField.text = String.Empty;
        Find();
    }

    public void Find()
    {
        _findItemsList[0].gameObject.SetActive(false);
        // Empty text returns to browsing. One or two characters enter the Find state, which hides
        // the tree but shows no results. Three or more characters run a case-insensitive substring
        // search.
        if (String.IsNullOrEmpty(_marketFindInputField.text))
            MarketState = MarketStateEnum.Hierarchy;
        else if (_marketFindInputField.text.Length < 3)
        {
            MarketState = MarketStateEnum.Find;
        }
        else
        {
            _findItemsList[0].gameObject.SetActive(true);
            MarketState = MarketStateEnum.FoundedItems;
            // Take(3) matches the three result slots, indices 1 to 3.
            var founded = _hierarchyForTab.Where(item => item.NodeName.ToLower().Contains(_marketFindInputField.text.ToLower())).Take(3).ToList();
            if (founded != null && founded.Count > 0)
            {
                _findItemsList[1].gameObject.SetActive(true);
                _findItemsList[1].GetComponentInChildren<Text>().text = founded[0].NodeName;
                _findItemsList[1].GetComponentInChildren<Button>().onClick.RemoveAllListeners();
                // Old listeners are removed first so that repeated searches don't stack callbacks
                // on the same slot. The lambda captures this search's list, so a click jumps to
                // the id shown.
                _findItemsList[1].GetComponentInChildren<Button>().onClick.AddListener(() => FindItemButtonClick(founded[0].Id, founded[0].ParentId));
                if (founded.Count > 1)
                {
                    _findItemsList[2].gameObject.SetActive(true);
                    _findItemsList[2].GetComponentInChildren<Text>().text = founded[1].NodeName;
                    _findItemsList[2].GetComponentInChildren<Button>().onClick.RemoveAllListeners();
                    _findItemsList[2].GetComponentInChildren<Button>().onClick.AddListener(() => FindItemButtonClick(founded[1].Id, founded[1].ParentId));
                }
                else
                {
                    _findItemsList[2].gameObject.SetActive(false);
                }
                if (founded.Count > 2)
                {
                    _findItemsList[3].gameObject.SetActive(true);
                    _findItemsList[3].GetComponentInChildren<Text>().text = founded[2].NodeName;
                    _findItemsList[3].GetComponentInChildren<Button>().onClick.RemoveAllListeners();
                    _findItemsList[3].GetComponentInChildren<Button>().onClick.AddListener(() => FindItemButtonClick(founded[2].Id, founded[2].ParentId));
                }
                else
                {
                    _findItemsList[3].gameObject.SetActive(false);
                }
            }
            else
            {
                _findItemsList[1].gameObject.SetActive(false);
                _findItemsList[2].gameObject.SetActive(false);
                _findItemsList[3].gameObject.SetActive(false);
            }
        }
        _findButton.gameObject.SetActive(MarketState == MarketStateEnum.FoundedItems);
        NeedUpdate = true;
        UpdateTab();
    }

    public void OpenFilteredStorageForLoad()
    {
        try
        {
            // Keeps the station items whose name equals a SkillStatic entry name, i.e. skill
            // items. These go to the picker with SendLoadBookOrScheme as the callback that
            // receives the choice.
            var items = MainDataModel.CurrentStationStorage.Where(st => st.ItemName != null && SqlAdapter.StaticValues.SkillStatic.FirstOrDefault(sk => sk.Name == st.ItemName) != null).ToList();
            ViewGlobalController.SelectItemView.SetActive(true);
            ((SelectItemListUI)ViewGlobalController.SelectItemView).InitPanel(SendLoadBookOrScheme, items, "Выбор навыка для загрузки со склада.", "Загрузка навыка", SpriteTypeEnum.Equipment, "Навыков", false);
        }
        catch (Exception e)
        {
            Debug.LogError("Error " + e.Message);
        }
    }

    private void Update()
    {
        // Throttles the refresh to once per pauseTime instead of every frame.
        if (Time.time > nextTime)
        {
            nextTime = Time.time + pauseTime;
            if (_learningSkillsUIList.Any() && MainDataModel.CurrentLearningUserSkills.Any())
                for (int i = 0; i < _learningSkillsUIList.Count; i++)
                {
                    // Relies on the learning rows still lining up by index with
                    // CurrentLearningUserSkills, as built by UpdateUI.
                    SetTextForLearningSkill(MainDataModel.CurrentLearningUserSkills[i], _learningSkillsUIList[i]);
                }
            if (_currentNodeId != -1 && _hierarchyItems.Any())
                for (int i = 0; i < _hierarchyItemsUIList.Count; i++)
                {
                    // A hierarchy row whose skill is not being learned gets null here, and
                    // SetTextForLearningSkill then leaves it unchanged.
                    var learningSkill = MainDataModel.CurrentLearningUserSkills.FirstOrDefault(l => l.SkillName == _hierarchyItems[i].NodeName);
                    SetTextForLearningSkill(learningSkill, _hierarchyItemsUIList[i]);
                }
        }
    }

    /// <summary>
    /// Computes the remaining time as EndDate minus server time and looks up the static item named
    /// "name#Skills#level" to get the total study seconds. The progress fraction is elapsed divided
    /// by total: for 3600 s total with 900 s left, (3600-900)*100/3600/100 = 0.75. The *100 and
    /// /100 cancel out.
    /// </summary>
    private void SetTextForLearningSkill(LearningSkill skill, GameObject learningSkillUIItem)
    {
        if (skill == null)
            return;
        var learningSkillUI = learningSkillUIItem.GetComponentInChildren<LearningSkillUI>();
        // EndDate is nullable, and .Value throws InvalidOperationException if it has no value, so
        // every learning entry needs an end date.
        var time = skill.EndDate.Value - DataSource.Source.GetCurrentServerTime();
        learningSkillUI.GetComponentInChildren<Button>().GetComponentInChildren<Text>().text = skill.SkillName + "\n\n" + TextHelper.GetLearningTimeFormat(time);
        var skillNameForItem = skill.SkillName + "#Skills#" + skill.CurrentLearningLevel;
        var item = SqlAdapter.StaticValues.SkillStatic.FirstOrDefault(i => i.Name == skillNameForItem);
        var secCount = SkillsHelper.GetCountOfSecForSkillStudy(item.ItemSkill, skill.CurrentLearningLevel);
        var progress = (float)(secCount - time.TotalSeconds) * 100 / secCount / 100;
        learningSkillUI.ProgressImage.fillAmount = progress;
    }

    /// <summary>
    /// Destroys the row objects and empties both lists. Unity's Destroy takes effect at the end of
    /// the frame, but the lists are cleared immediately.
    /// </summary>
    private void ClearUI()
    {
        while (_hierarchyItemsUIList.Count > 0)
        {
            Destroy(_hierarchyItemsUIList[0]);
            _hierarchyItemsUIList.Remove(_hierarchyItemsUIList[0]);
        }
        while (_learningSkillsUIList.Count > 0)
        {
            Destroy(_learningSkillsUIList[0]);
            _learningSkillsUIList.Remove(_learningSkillsUIList[0]);
        }
    }

    private void UpdateUI()
    {
        _upToParentLevelButton.gameObject.SetActive(_currentNodeId != -1);
        var upToParentLevelButtonIsActive = _upToParentLevelButton.gameObject.activeSelf;
        var currentNode = _currentNodeId != -1 ? _hierarchyForTab.FirstOrDefault(item => item.Id == _currentNodeId) : null;
        // Label shows a fixed text at the top level, the node name when it is found and not empty,
        // or a fallback text otherwise.
        _currentNodeText.text = _currentNodeId == -1 ? "Это верхний уровень каталога" : currentNode != null && !String.IsNullOrEmpty(currentNode.NodeName) ? currentNode.NodeName : "Информация не найдена";
        var childs = _hierarchyForTab.Where(item => item.ParentId == _currentNodeId);
        if (childs == null)
        {
            Debug.LogError("Нет узлов. " + _parentNodeId);
            return;
        }
        _currentLevelHierarchyItems = childs.ToList();

        // When the current node has NodeItems, room is reserved for them: 100 of height per item,
        // and a shift of -60 per item in row positions.
        var currentNodeHasItems = _currentNodeId != -1 && currentNode.NodeItems != null && currentNode.NodeItems.Count > 0;

        // The needed height is 100 per child, plus 80 for the up button and 100 per node item. If
        // that exceeds the start height, the form gets that height plus 100 of padding and scrolls
        // to the top (value 1). Example: 5 children with the button and start height 400 gives
        // 580, so the height becomes 680.
        if (_currentLevelHierarchyItems.Count * 100 + (upToParentLevelButtonIsActive ? 80 : 0) + (currentNodeHasItems ? currentNode.NodeItems.Count * 100 : 0) > _hierarchyFormStartHeight)
        {
            _hierarchyFormRect.sizeDelta = new Vector2(_hierarchyFormRect.sizeDelta.x, _currentLevelHierarchyItems.Count * 100 + 100 + (upToParentLevelButtonIsActive ? 80 : 0) + (currentNodeHasItems ? currentNode.NodeItems.Count * 100 : 0));
            _hierarchyFormScroll.value = 1;
        }
        else
        {
            _hierarchyFormRect.sizeDelta = new Vector2(_hierarchyFormRect.sizeDelta.x, _hierarchyFormStartHeight);
            // Content fits, so the form returns to its start height and is recentred.
            _hierarchyForm.transform.localPosition = Vector2.zero;
        }

        if (upToParentLevelButtonIsActive)
        {
            // localPosition is relative to the form centre, so half the height minus 50 puts the
            // button 50 below the top edge.
            _upToParentLevelButton.transform.localPosition = new Vector2(-9f, -50 + _hierarchyFormRect.sizeDelta.y / 2);
        }

        var learningSkillsIsActive = MainDataModel.CurrentLearningUserSkills != null && MainDataModel.CurrentLearningUserSkills.Any();
        _learningSkillsPanel.SetActive(learningSkillsIsActive);

        if (learningSkillsIsActive)
        {
            // The learning form grows by 100 per row with no padding.
            if (MainDataModel.CurrentLearningUserSkills.Count * 100 > _learningFormStartHeight)
            {
                _learningFormRect.sizeDelta = new Vector2(_learningFormRect.sizeDelta.x, MainDataModel.CurrentLearningUserSkills.Count * 100);
                _learningSkillFormScroll.value = 1;
            }
            else
            {
                _learningFormRect.sizeDelta = new Vector2(_learningFormRect.sizeDelta.x, _learningFormStartHeight);
                _learningSkillsForm.transform.localPosition = Vector2.zero;
            }
            for (int i = 0; i < MainDataModel.CurrentLearningUserSkills.Count; i++)
            {
                GameObject nodeItem = Instantiate(_learningSkillPrefab);
                nodeItem.transform.SetParent(_learningSkillsForm.transform);
                nodeItem.name = MainDataModel.CurrentLearningUserSkills[i].SkillName;
                // The first row sits 50 below the top edge and each later row 100 below the
                // previous one. With height 400 the rows are at y 150, 50 and -50.
                nodeItem.transform.localPosition = new Vector2(-9f, i > 0 ? _learningSkillsUIList[i - 1].transform.localPosition.y - 100 : -50 + _learningFormRect.sizeDelta.y / 2);
                _learningSkillsUIList.Add(nodeItem);
                var button = nodeItem.GetComponentInChildren<Button>();
                Debug.Log("название навыка пишет?");
                var learningSkill = nodeItem.GetComponent<LearningSkillUI>();
                learningSkill.CountBackground.gameObject.SetActive(false);
                learningSkill.CountText.gameObject.SetActive(false);
                learningSkill.EquipmentLevelText.text = MainDataModel.CurrentLearningUserSkills[i].CurrentLearningLevel.ToString();
                SetTextForLearningSkill(MainDataModel.CurrentLearningUserSkills[i], nodeItem);
                SpriteHelper.SetItemIconForItem(ItemGroupEnum.Skills, MainDataModel.CurrentLearningUserSkills[i].SkillName, button.image);
                // The name is copied to a local so that each listener keeps its own value;
                // capturing the loop variable i would give every button the final index.
                string itemName = MainDataModel.CurrentLearningUserSkills[i].SkillName;
                button.onClick.AddListener(() => ItemSelected(itemName));
                }
        }

       

        // Read once, because the property runs a new query on every access.
        var skillsFilteredByUserSkills = _hierarchyItems;
        for (int i = 0; i < skillsFilteredByUserSkills.Count; i++)
        {
            GameObject nodeItem;
            // Below the top level, the filter in _hierarchyItems guarantees a matching user skill,
            // so userSkill is not null where the else branch dereferences it.
            var userSkill = MainDataModel.UserSkills.FirstOrDefault(u => u.SkillName.Split('#')[0] == skillsFilteredByUserSkills[i].NodeName);
            // Top-level rows use the plain item prefab and open the node; deeper rows use the
            // learning prefab and open the skill info.
            if (_currentNodeId == -1)
            {
                nodeItem = Instantiate(_itemPrefab);
            }
            else
            {
                nodeItem = Instantiate(_learningSkillPrefab);
            }
            nodeItem.transform.SetParent(_hierarchyForm.transform);
            // The node Id is stored in the object name, and NodeSelected parses it back to find
            // the node.
            nodeItem.name = skillsFilteredByUserSkills[i].Id.ToString();
            var button = nodeItem.GetComponentInChildren<Button>();
            button.GetComponentInChildren<Text>().text = skillsFilteredByUserSkills[i].NodeName;
            if (_currentNodeId == -1)
            {
                var itemUI = nodeItem.GetComponent<ItemUI>();
                button.onClick.AddListener(() => NodeSelected(nodeItem));
                itemUI.CountBackground.gameObject.SetActive(false);
                itemUI.CountText.gameObject.SetActive(false);
                itemUI.EquipmentLevelText.gameObject.SetActive(false);
                itemUI.EquipmentLevelImage.gameObject.SetActive(false);
            }
            else
            {
                var learningSkill = nodeItem.GetComponent<LearningSkillUI>();
                string itemName = skillsFilteredByUserSkills[i].NodeName;
                button.onClick.AddListener(() => ItemSelected(itemName));

                // CountText shows the learned Level and EquipmentLevelText shows CurrentLoadLevel.
                learningSkill.CountText.text = userSkill.Level.ToString();
                learningSkill.EquipmentLevelText.text = userSkill.CurrentLoadLevel.ToString();
            }
            _hierarchyItemsUIList.Add(nodeItem);
            // The first row sits 50 below the top edge, 80 lower when the up button is shown, and
            // each later row is 100 below the previous one. The NodeItems shift is added to every
            // row.
            _hierarchyItemsUIList[i].transform.localPosition = new Vector2(-9f, ((currentNodeHasItems ? currentNode.NodeItems.Count * -60 : 0) + (i > 0 ? _hierarchyItemsUIList[i - 1].transform.localPosition.y - 100 : -50 + _hierarchyFormRect.sizeDelta.y / 2 - (upToParentLevelButtonIsActive ? 80 : 0))));
        }
    }

    /// <summary>
    /// Finds the node whose Id as a string equals the row's name, then moves the current node into
    /// the parent slot before descending. Only one level of history is kept.
    /// </summary>
    private void NodeSelected(GameObject nodeUI)
    {
        var currentSelectedItem = _hierarchyForTab.FirstOrDefault(item => item.Id.ToString() == nodeUI.name);
        if (currentSelectedItem == null)
        {
            Debug.LogError("Ошибка. Неверный узел. " + nodeUI.name);
            return;
        }
        _parentNodeId = _currentNodeId;
        _currentNodeId = currentSelectedItem.Id;
        NeedUpdate = true;
        UpdateTab();
    }

    private void ItemSelected(string itemName)
    {
        var userSkill = MainDataModel.UserSkills.FirstOrDefault(s => s.SkillName.Split('#')[0] == itemName);
        if (userSkill != null)
        {
            var skillNameForItemUI = userSkill.SkillName + "#Skills#";
            // The info panel shows the loaded-but-not-learned next level when one exists. Example:
            // Level 2 with CurrentLoadLevel 3 builds "name#Skills#3"; if both are 2 it builds
            // "name#Skills#2".
            switch (userSkill.CurrentLoadLevel - userSkill.Level)
            {
                case 0:
                    skillNameForItemUI += userSkill.Level;
                    break;
                case 1:
                default:
                    skillNameForItemUI += userSkill.Level + 1;
                    break;
            }
            var learnings = MainDataModel.CurrentLearningUserSkills.Where(s => s.SkillName == userSkill.SkillName);
            // max is the highest level already queued for this skill, or Level when nothing is
            // queued.
            var max = userSkill.Level;
            foreach (var item in learnings)
            {
                if (max < item.CurrentLearningLevel)
                    max = item.CurrentLearningLevel;
            }
            // Queueing is offered while loaded levels remain that are neither learned nor queued.
            // Removal is offered while something above Level is queued. Example: Level 2, load 4,
            // queued 3 gives max 3, so both buttons are active.
            var toLearningIsActive = userSkill.Level < userSkill.CurrentLoadLevel && max < userSkill.CurrentLoadLevel;
            var fromLearningIsActive = userSkill.Level < userSkill.CurrentLoadLevel && max > userSkill.Level;
            ((InfoPanelUI)ViewGlobalController.InfoPanelView).InitInfoPanel(InfoPanelType.Skill, skillNameForItemUI, toLearningIsActive, SkillToLearning, TextHelper.GetActionButtonTitleForSkillInfo(true), SpriteTypeEnum.OtherIcon, "Plus", fromLearningIsActive, SkillFromLearing, TextHelper.GetActionButtonTitleForSkillInfo(false), SpriteTypeEnum.OtherIcon, "Minus");
            ViewGlobalController.InfoPanelView.SetActive(true);
        }
    }

    private void SkillToLearning(string skillName)
    {
        Debug.Log("локальные проверки на добавление в очередь навыков");
        // Sends only the skill name; the server decides whether the skill is queued.
        MainController.AppServerClient.send(SqlAdapter.CommandEnum.SkillToLearning, skillName);
    }

    private void SkillFromLearing(string skillName)
    {
        Debug.Log("локальные проверки на удаление из очереди навыков");
        MainController.AppServerClient.send(SqlAdapter.CommandEnum.SkillFromLearning, skillName);
    }

    /// <summary>
    /// Jumps straight to the found node, leaves the search state and clears the input, so the
    /// rebuild shows the tree again.
    /// </summary>
    private void FindItemButtonClick(int id, int parentId)
    {
        _currentNodeId = id;
        _parentNodeId = parentId;
        MarketState = MarketStateEnum.Hierarchy;
        _marketFindInputField.text = String.Empty;
        NeedUpdate = true;
        UpdateTab();
    }

    private void SendLoadBookOrScheme(CommonItem currentSelectedItem)
    {
        if (currentSelectedItem != null)
        {
            var userSkill = MainDataModel.UserSkills.FirstOrDefault(s => s.SkillName == currentSelectedItem.ItemName.Split('#')[0]);
            var skill = SqlAdapter.StaticValues.SkillStatic.FirstOrDefault(i => i.ItemSkill != null && i.Name == currentSelectedItem.ItemName);
            // A skill with no user record accepts only a quality-1 item. Otherwise the item's
            // Quality must be exactly one above CurrentLoadLevel: with load level 2, only a
            // quality-3 item passes. On a mismatch an alert is added and the picker stays open.
            if ((userSkill == null && skill.Quality == 1) || (userSkill != null && userSkill.CurrentLoadLevel + 1 == skill.Quality))
            {
                MainController.AppServerClient.send(SqlAdapter.CommandEnum.LoadSkill, currentSelectedItem);
                ViewGlobalController.SelectItemView.gameObject.SetActive(false);
            }
            else
            {
                MainController.AlertList.Add(new AlertData() { Title = "Навык нельзя загрузить", Text = "Нельзя использовать данный предмет для загрузки навыка. Убедитесь, что все требуемые навыки изучены и загружены предыдущие уровни данного навыка." });
            }
        }
    }
}
