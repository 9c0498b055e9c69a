using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using UnityEngine;
using UnityEngine.UI;

public class BoardDebug : MonoBehaviour
{
    public GridBehaviour gridBehaviour;
    [SerializeField]
    public Text boardSettledText;
    // Use this for initialization
    public void Start()
    {
        // Overwrites any grid assigned in the inspector, so a GridBehaviour must already exist in
        // the scene when this starts.
        gridBehaviour = FindObjectOfType<GridBehaviour>();

    }

    // Update is called once per frame
    public void Update()
    {
        boardSettledText.text = "Board Settled: " + gridBehaviour.BoardIsSettled;
    }
}
