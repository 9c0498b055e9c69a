using System.Collections;
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using DALRARA.SwitchBlade.Util.Lenses;
using DALRARA.SwitchBlade.Util.Promise;

/// <summary>
/// The base interface for all CombatTurnControllers. CombatTurnControllers are reponsible for managing the
/// actions that unfold within the context of a discrete combat "turn" that happens within a finite-duration time-span
/// or based on a certain series of set actions. 
/// <para>
/// CombatTurnControllers come in different flavours depending on the combat mechanic being demonstrated in the
/// currently running encounter.
/// </para>
/// </summary>
public interface ICombatTurnController 
{   
    /// <summary>
    /// Initializes the ICombatTurnController to begin a combat turn. 
    /// </summary>
    event System.Action BeginTurn;

    /// <summary>
    /// Ends the ICombatTurnController -- cleaning up any lingering resources and conditions for the turn.
    /// </summary>
    event System.Action EndTurn;

    /// <summary>
    /// Reference to the ICombatTurnControllerPhase that starts the 'prepare phase' of the turn.
    /// Could be optional on certain implemenations of the prepare phase
    /// </summary>
    ICombatTurnControllerPhase BeginPreparePhase { get; }

    /// <summary>
    /// Reference to the ICombatTurnControllerPhase that ends the 'prepare phase' of the turn.
    /// </summary>
    ICombatTurnControllerPhase EndPreparePhase { get; }

    /// <summary>
    /// Reference to the ICombatTurnControllerPhase that starts the 'execute phase' of the turn. 
    /// Could be optional on certain implemenations of the prepare phase
    /// </summary>
    ICombatTurnControllerPhase BeginExecutePhase { get; }

    /// <summary>
    /// Reference to the ICombatTurnControllerPhase that ends the 'execute phase' of the turn.
    /// </summary>
    ICombatTurnControllerPhase EndExecutePhase { get; }

    /// <summary>
    /// A list of ALL ICombatTurnControllerPhases for the running turn.
    /// </summary>
    IList<ICombatTurnControllerPhase> AllPhases { get; }

    /// <summary>
    /// Gets the ICombatTurnControllerPhase that is either the currently running phase, or the next available phase
    /// </summary>
    ICombatTurnControllerPhase CurrentOrNextAvailablePhase { get; }

    /// <summary>
    /// Returns an IPromise, so work may still be running when the call returns. Chain further steps
    /// on the promise.
    /// </summary>
    IPromise BeginTurnInitialization();
        
    /// <summary>
    /// Follows the same promise contract as BeginTurnInitialization.
    /// </summary>
    IPromise EndTurnFinalization();
        
    IPromise PrepareTurnAction();
        
    /// <summary>
    /// Like PrepareTurnAction, returns an IPromise instead of blocking until done.
    /// </summary>
    IPromise ExecuteTurnAction();

    /// <summary>
    /// Prepare and execute each have their own lock request, made through separate lenses.
    /// </summary>
    Lens RequestLockInPrepareTurnLens();
        
    Lens RequestLockInExecuteTurnLens();

    /// <summary>
    /// The single ICombatTeam this controller acts for.
    /// </summary>
    ICombatTeam ControlledTeam { get; }
}
