/*
 * Unregisters its GameObject from ObserverCenter.Instance when this component is destroyed.
 */
using UnityEngine;

public class ObserverRemover : MonoBehaviour {

    void OnDestroy ()
    {
        ObserverCenter.Instance.RemoveObserver(this.gameObject);
    }
}
