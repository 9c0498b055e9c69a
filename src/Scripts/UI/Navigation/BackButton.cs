using System;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class BackButton : SwitchBladeInitializableBehaviour
{
    public Button Button;
    public CanvasGroup CanvasGroup;
    public GameObject Highlight;

    [SwitchBladeInject]
    private BackButtonController controller;

    private Action onBack;
    private IObservableValue<bool> highlight;
    private bool isHidden;
    private bool isInteractable = true;

    public class Factory
    {
        [SwitchBladeInject]
        private IInstantiator instantiator;

        public BackButton Create(Action onBack, IObservableValue<bool> highlight)
        {
            var button = instantiator.InstantiatePrefabResourceForComponent<BackButton>("Prefabs/UI/BackButton");
            button.onBack = onBack;
            button.Initialize();
            button.ConfigureHighlight(highlight);
            return button;
        }
    }

    protected override void Initialized()
    {
        Button.onClick.AddListener(Press);
        controller.OnHiddenChanged += UpdateState;
        UpdateState();
    }

    private void OnDestroy()
    {
        if (controller != null)
        {
            controller.OnHiddenChanged -= UpdateState;
        }
        ConfigureHighlight(null);
    }

    private void Press()
    {
        var action = onBack;
        onBack = null;
        Destroy(gameObject);
        if (action != null)
        {
            action();
        }
    }

    public void SetInteractable(bool setTo)
    {
        isInteractable = setTo;
        UpdateState();
    }

    public void SetHide(bool setTo)
    {
        isHidden = setTo;
        UpdateState();
    }

    public void ConfigureHighlight(IObservableValue<bool> setTo)
    {
        if (highlight != null)
        {
            highlight.OnValueChanged -= UpdateState;
        }
        highlight = setTo;
        if (highlight != null)
        {
            highlight.OnValueChanged += UpdateState;
        }
        UpdateState();
    }

    private void UpdateState()
    {
        if (!IsInitialized)
        {
            return;
        }
        bool shown = !isHidden && !controller.IsHidden;
        CanvasGroup.alpha = shown ? 1f : 0f;
        CanvasGroup.blocksRaycasts = shown;
        Button.interactable = shown && isInteractable;
        Highlight.SetActive(shown && highlight != null && highlight.Current);
    }
}
