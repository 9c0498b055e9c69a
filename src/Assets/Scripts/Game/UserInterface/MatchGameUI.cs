/*
 * Sets the animator's Hide bool while any lens handed out by RequestHideHUD is alive, refreshing
 * it when a lens is created and whenever one ends.
 */
using UnityEngine;
using DALRARA.SwitchBlade.Util.Lenses;

public class MatchGameUI : MonoBehaviour
{
    [SerializeField]
    private Animator animator;

    private BooleanLensManager hideHUDManager = new BooleanLensManager();

    public IDestructibleLens RequestHideHUD()
    {
        BooleanLens hideHudLens = hideHUDManager.CreateLens();
        UpdateAnimator();

        hideHudLens.Always(UpdateAnimator);

        return hideHudLens;
    }

    private void UpdateAnimator()
    {
        animator.SetBool("Hide", hideHUDManager.AnyLensesExist());
    }
}
