/*
 * Lays the child transforms out on a horizontal circle and spins it by mouse or touch drags. Each
 * frame items are re-sorted and scaled by depth, so nearer ones draw on top and larger. While the
 * button is held the rotation follows the drag; on release GetTargetAngle snaps to the nearest
 * item, momentum included, and the rotation eases there. Nothing runs while
 * TableListPositionControl.snapping is positive.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParallaxMenu : MonoBehaviour {
	
	private float itemCount;
	private List<Transform> items;
	private float radius = 450;
	private bool isPressed;
	private float swipeSensitivity = 0.15f;
	private float yRot;
	private float mousePosx;
	private Quaternion targetAngle;
	private double lastTimeCheck;
	private float speed;
	private float speedChecker;
	public MenuPanel menuPanel;
	public int currentItem;
	public int index;

	void Start () {
		TableListPositionControl.snapping = 0;
		targetAngle = transform.rotation;
		// On a 1000-pixel-wide screen each dragged pixel turns the circle 0.25 degrees.
		swipeSensitivity = 250f / Screen.width;
		Initialize ();
	}

	void Update () {
		if( TableListPositionControl.snapping > 0)return;
		if(items != null)
		foreach(Transform item in items){
			SetOrder(item);
			item.rotation = Quaternion.identity;
			// A world z of +radius gives scale 0.95, and -radius gives 0.55.
			item.localScale = new Vector3(0.75f+ item.position.z/ radius/5, 0.75f+ item.position.z/ radius/5, 0);
		}

		if(Input.GetMouseButton(0)){
			if(!isPressed && menuPanel.isMenuMovable){
				lastTimeCheck = Time.time;
				yRot = transform.rotation.eulerAngles.y;
				mousePosx = Input.mousePosition.x;
				speedChecker = mousePosx;
				isPressed = true;
			}
		}else if(isPressed && menuPanel.isMenuMovable){
			speed = Input.mousePosition.x - speedChecker;
			GetTargetAngle();
			isPressed = false;
			menuPanel.OnReleased();
		}

		if(isPressed && menuPanel.isMenuMovable){
			// Speed is sampled every 0.2 seconds as the x distance moved since the last sample, so
			// release momentum reflects only the latest stretch.
			if(Time.time - 0.2f > lastTimeCheck){
				lastTimeCheck = Time.time;
				speed = Input.mousePosition.x - speedChecker;
				speedChecker = Input.mousePosition.x;
			}
			transform.rotation = Quaternion.Euler(new Vector3(0, yRot -(mousePosx - Input.mousePosition.x) * swipeSensitivity, 0));
		}else transform.rotation = Quaternion.Lerp(transform.rotation, targetAngle, Time.deltaTime * 7);
	}

	public bool CanPressButton(){
		// A press moved over 5 pixels from where it began counts as a drag, not a tap.
		if(Mathf.Abs(Input.mousePosition.x - mousePosx) > 5){
			return false;
		}
		return true;
	}

	void Initialize(){
		items = new List<Transform>();
		itemCount = transform.childCount;
		// The int division runs before the float assignment; 1000 pixels wide with 6 items gives
		// 450.
		radius = 450 * Screen.width / 1000;
		radius *= itemCount / 6;
		int i = 0;

		foreach(Transform item in transform){
			items.Add(item);
			item.position = transform.position + new Vector3(radius * Mathf.Sin( 360f/ itemCount * i * Mathf.Deg2Rad), 0, radius * Mathf.Cos( 360f/ itemCount * i * Mathf.Deg2Rad));
			i++;
		}
	}

	void SetOrder(Transform item){
		float dist = radius * 2 / itemCount;
		// Maps z from -radius to radius onto indices 0 to itemCount, so items further forward sit
		// later among siblings.
		item.SetSiblingIndex((int)((item.position.z + radius) /dist));
	}


	void GetTargetAngle(){
		int lastItem = currentItem;
		// Adding half an item's angle before dividing rounds to the nearest item, and speed/10
		// carries the swipe's momentum forward; the angle is taken into 0..360 first, as a fast
		// leftward swipe can take it below zero.
		currentItem = (int)((((transform.rotation.eulerAngles.y + speed/10) % 360 + 360) % 360 + (180 / itemCount)) / (360 / itemCount));
		if(currentItem == itemCount) currentItem = 0;
		// index counts the items passed, one down for each item to the right; past the wrap the
		// distance goes round the whole circle of itemCount items.
		if(currentItem != lastItem){
			// With 6 items and speed above zero, moving from item 5 to item 0 wraps: index drops
			// by 0 - 5 + 6 = 1.
			if( speed > 0){
				if(currentItem > lastItem)index += lastItem - currentItem;
				else index -= currentItem - lastItem + (int)itemCount;
			}else{
				if(currentItem < lastItem)index += lastItem - currentItem;
				else index -= currentItem - lastItem - (int)itemCount;
			}
		}

		// Example with 6 items, angle 50 and speed 100: (60 + 30) / 60 = 1.5 truncates to 1, a
		// target of 60 degrees.
		targetAngle = Quaternion.Euler( new Vector3(0,360/ itemCount * (int)((((transform.rotation.eulerAngles.y + speed/10) % 360 + 360) % 360 + (180 / itemCount) )/ (360 / itemCount)), 0));
	}
	
}
