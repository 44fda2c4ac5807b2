/// <summary>
/// Records which side a hand sits on and a going-double flag, false until set.
/// </summary>
public class Hand
{
	public JoinType side;
	private bool goingDouble;

	public Hand(JoinType theSide){
		side = theSide;
		goingDouble = false;
	}

	public bool getGoingDouble(){
		return goingDouble;
	}

	public void setGoingDouble(bool val){
		goingDouble = val;
	}

	public void removeAll(){
	}

}
