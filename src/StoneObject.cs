/*
 * Shows one Stone and slides it toward targetPosition each frame. Movement eases by Lerp, jumps
 * straight there when time is slowed or BoardManager is paused, and stops for the stone being
 * dragged. Once it has arrived, destroy removes the object and isFake parks it off-screen. The
 * getEffective methods compare the stone with the okey from gameStateManager.Peek() to give its
 * value in play.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class StoneObject : MonoBehaviour{

	public Vector3 targetPosition;

	public GameObject[] colorObj;

	public Stone stone;

	public bool destroy;

	public Text text;
  public float targetSpeed = 6;
	public int belongingSlotId = -1;
    public bool isFake;

    void Update(){
        if (Vector3.Distance(transform.position, targetPosition) > 0.1f)
        {
            // If holding this stoneObject, skip it to not interrupt the drag.
            if(BoardManager.instance.isHolding && BoardManager.instance.holdedSlot.stone == this)return;
            if(Time.timeScale < 1 || BoardManager.isPaused){
                transform.position = targetPosition;        
            }else transform.position = Vector3.Lerp(transform.position, targetPosition, Time.deltaTime * targetSpeed);
        }else if(destroy){
          Destroy(gameObject);
        }else if(isFake){
            targetPosition= new Vector3(-1000, -1000, 0);
            transform.position = new Vector3(-1000, -1000, 0);
            isFake = false;
        }
    }

    public int getEffectiveVal(){
      // A stone with code 53 takes the okey's code, and one matching the okey returns -2 in its
      // place.
      if(stone.keyCode == 53){
        return BoardManager.instance.gameStateManager.Peek().okey.keyCode;
      }
      if(stone.keyCode == (BoardManager.instance.gameStateManager.Peek().okey.keyCode)){
        return -2;
      } else{
			return stone.keyCode;
		}
    }

		public int getEffectiveNo(){
			if(stone.keyCode == 53){
				// An okey code of 20 gives (19 % 13) + 1 = 7.
				return (BoardManager.instance.gameStateManager.Peek().okey.keyCode - 1) % 13 + 1;
			}

			if(stone.keyCode == (BoardManager.instance.gameStateManager.Peek().okey.keyCode)){
				return -2;
			} else{
				return (stone.keyCode - 1) % 13 + 1;
			}
		}

    public int getEffectiveColor(){
      int effectiveVal = getEffectiveVal();
      // The -2 of a stone matching the okey gives colour 0.
      if(effectiveVal < 0){
        return 0;
      }
      // Codes are one-based (colour * 13 + value, value 1..13), so 13 gives 0 and 18 gives 1.
      return (getEffectiveVal() - 1) / 13;
    }

	public void Initialize(Stone stone){
		this.stone = stone;
    colorObj[stone.color].SetActive(true);    

		// it is yellow in dev, which has no number
		if(stone.color < 4){
			text.text = stone.value.ToString();
			switch (stone.color) {
				case 0: text.color = new Color (0.7647059f,0.22745098f,0.11764706f);
					break;
				
				case 1:text.color = new Color (0.25490198f,0.44705883f,0.57254905f); 
					break;

				case 2: text.color = Color.black;
					break;

				case 3: text.color = new Color (0.8509804f,0.6392157f,0.23529412f);
					break;
			}

		}else{
			text.text = string.Empty;
		}
	}

	public void Turn(){
        text.enabled = !text.enabled;
        // Flips the number and the colour object together, hiding or showing the face.
        colorObj[stone.color].SetActive(!colorObj[stone.color].activeInHierarchy);
    }

}
