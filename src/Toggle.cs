using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace zenvivel
{
    /// <summary>
    /// On/off button: a click flips IsOn, then invokes OnChangeValue.
    /// </summary>
    public class Toggle : MonoBehaviour, IPointerClickHandler
    {
        public bool IsOn;

        public UnityEvent OnChangeValue = new UnityEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            IsOn = !IsOn;
            OnChangeValue.Invoke();
        }
    }
}
