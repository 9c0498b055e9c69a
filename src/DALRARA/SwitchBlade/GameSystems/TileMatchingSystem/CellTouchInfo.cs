using System.Collections.Generic;
using DALRARA.SwitchBlade.Util.Lenses;

namespace DALRARA.SwitchBlade.GameSystems.TileMatchingSystem
{
    //This class is to hold per pointer info while the user is actively interacting with the grid
    public class CellTouchInfo
    {
        //The Cell where the user pressed
        public Cell DragStart;
        //The Cell where the user is currently hovering over
        private Cell currentCell;
        //The Cell where a pickup event will trigger
        public Cell TargetCell;
        //The Tile that the user is holding
        public Tile GrabbedTile;
        //Lenses for locking effects on the grabbed tile
        public List<Lens> LockLenses = new List<Lens>();
        //Lens for effects to be used on the grabbed tile while the user is holding it
        public Lens SelectedLens = new Lens();

        public Cell CurrentCell
        {
            get { return currentCell; }
            set
            {
                if (value != currentCell)
                {
                    RemoveSelectedLens();
                    // A new cell must not be null, since its lens is created here.
                    SelectedLens = value.CreateSelectedLens();
                }
                currentCell = value;
            }
        }

        public void RemoveSelectedLens()
        {
            // Checking IsFinished means Finish runs only on a lens that is still active.
            if (!SelectedLens.IsFinished)
            {
                SelectedLens.Finish();
            }
        }
    }
}
