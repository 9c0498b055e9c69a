/*
 * When the button is clicked, this opens an info depth panel for whichever element was last passed
 * to ConfigureInfoSelection, and puts the selection panel into its dive state meanwhile. While the
 * info panel is open, list changes it reports make the selection panel reconfigure. CloseInfo
 * undoes each step and drops the panel.
 */
using UnityEngine;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using Zenject;
using UnityEngine.UI;

public class InfoButton : SwitchBladeInitializableBehaviour
{
    public Button Button;

    private ISelectableElement currentElement;
    [SwitchBladeInject]
    private SelectionPanel selectionPanel;
    [SwitchBladeInject]
    private SelectableElementAssetService prefabService;
    private IDepthPanel depthPanel;

    protected override void Initialized()
    {
        base.Initialized();
        Button.onClick.AddListener(() =>
        {
            OpenInfo();
        });
    }

    public void ConfigureInfoSelection(ISelectableElement withElement)
    {
        currentElement = withElement;
    }

    private void OpenInfo()
    {
        // CloseInfo is handed over as the info panel's close callback.
        depthPanel = prefabService.CreateInfoPanel(currentElement, CloseInfo);
        depthPanel.OnSelectionListModification += RebuildSelectionList;
        selectionPanel.SetDive(true);
        depthPanel.SetActive(true);
    }

    private void RebuildSelectionList()
    {
        selectionPanel.ReconfigureSelection();
    }

    private void CloseInfo()
    {
        selectionPanel.SetDive(false);
        // The handler is removed before the reference is dropped, so a discarded panel cannot
        // still trigger reconfiguration.
        depthPanel.OnSelectionListModification -= RebuildSelectionList;
        depthPanel.SetActive(false);
        depthPanel = null;
    }
}
