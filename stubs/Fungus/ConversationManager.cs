// Stand-in for Fungus's ConversationManager and Character: the game only names these types (bindings, factory products).
using UnityEngine;

namespace Fungus
{
    public class ConversationManager
    {
    }

    public class Character : MonoBehaviour
    {
    }
}
