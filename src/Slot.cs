/*
 * A board slot holding one StoneObject; SetStoneObject also writes this slot's index into the
 * stone it receives.
 */
using UnityEngine;

[System.Serializable]
public class Slot : MonoBehaviour{

	public StoneObject _stone;
	public int index;

	public StoneObject stone{
		get{ return _stone; }
	}

	public void SetStoneObject(StoneObject so){
    if(so != null){
      so.belongingSlotId = index;
    }
		_stone = so;
	}

	public void OnPointerEnter(int index){
	}
}
