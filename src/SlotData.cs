/// <summary>
/// A save slot that holds a snow globe, as SaveSlotManager records it.
/// </summary>
public class SlotData
{
    public int slotNum;
    public int levelIndex;
}
