// Plain stand-in for the SubscriptionList component (global namespace, a plug-in that keeps an
// object's event subscriptions). The game only requires it on an object; it does nothing here.
using UnityEngine;

public class SubscriptionList : MonoBehaviour
{
}
