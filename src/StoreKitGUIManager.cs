/// <summary>
/// Declares an empty subclass of Prime31's MonoBehaviourGUI that adds no members.
/// </summary>
public class StoreKitGUIManager : Prime31.MonoBehaviourGUI
{
}
