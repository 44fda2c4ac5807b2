/*
 * Stores the transition mode and duration of an accordion group, and makes Unity add a vertical
 * layout group, a content size fitter and a toggle group alongside it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
	[RequireComponent(typeof(VerticalLayoutGroup),typeof(ContentSizeFitter),typeof(ToggleGroup))]
	[AddComponentMenu("UI/Extensions/Accordion/Accordion Group")]

	public class Accordion : MonoBehaviour
	{


		public enum Transition
		{
			Instant,
			Tween
		}
		
		[SerializeField]
		private Transition m_Transition ;
		public Transition transition { get { return m_Transition; } set { m_Transition = value;}}
		
		[SerializeField]
		private float m_TransitionDuration = 0.3f;
		public float transitionDuration { get { return m_TransitionDuration; } set { m_TransitionDuration = value; } }
	

	}
	
}
