/// <summary>
/// Integer action codes; GameState stores the first two as pullType to record where a drawn stone
/// came from.
/// </summary>
public class CardActions
{
    public const int TAKEN_FROM_PILE = 0;
    public const int TAKEN_FROM_PLAYER = 1;

	public static int PUT_PIECE_TO_FINISH = 2;
	public static int MOVE_IN_ISTAKA = 3;
}
