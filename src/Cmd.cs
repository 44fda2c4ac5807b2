/// <summary>
/// Gives each command a fixed integer code as a public const int, so other code can compare or
/// switch on a number by name instead of a bare literal. Values never decrease down the class and
/// run from 0 to 411, with gaps between blocks and one value held by two names. Because C# copies
/// const values into every compiled caller, a changed number reaches other assemblies only after
/// they are rebuilt, so renumbering an existing field is riskier than adding a new one.
/// </summary>
public class Cmd
{
	/// <summary>
	/// Codes 0 to 63 leave no gaps. A new command should take a value that no other field here
	/// uses, because nothing in the class checks for duplicates and the compiler accepts two names
	/// with one value.
	/// </summary>
	public const int SEND_NICKNAME = 0;

	public const int SENT_INIT_PARAMETER = 1;

	public const int GET_INIT_PARAMETER = 2;

	public const int UPDATE_INSERT_DELETE = 3;

	public const int SEND_GET_CHAT_MESSAGE = 4;

	public const int SEND_PLAY = 5;

	public const int SEND_START_GAME = 6;

	public const int SEND_INVITE_REQUEST = 7;

	public const int SEND_CREATE_TABLE_REQUEST = 8;

	public const int SEND_JOIN = 9;

	public const int SEN_GET_USER_INFO_REQUEST = 10;

	public const int SEND_STANDUP_REQUEST = 11;

	public const int SEND_SET_OPTIONS = 12;

	public const int KICK_IDLE_USER = 13;

	public const int KICK_USER = 14;

	public const int SEND_ROLL_DICE_REQUEST = 15;

	/// <summary>
	/// Request and answer pairs such as GET_DOUBLE_REQUEST and SEND_DOUBLE_REQUEST sit on
	/// neighboring values, but their order varies (16 then 17 here, while 33 and 34 are SEND then
	/// GET), so pairs are told apart by name, not by any even or odd rule.
	/// </summary>
	public const int GET_DOUBLE_REQUEST = 16;

	public const int SEND_DOUBLE_REQUEST = 17;

	public const int GET_PLAYERS = 18;

	public const int SEND_DELETE_USER_FROM_TABLE = 19;

	public const int INVALID_MESSAGE_FORMAT = 20;

	public const int GET_ROLL_DICE = 21;

	public const int GET_INVITE_REQUEST = 22;

	public const int SEND_INVITE_ANSWER = 23;

	public const int GET_INVITE_ANSWER = 24;

	public const int SEND_DECLINE_ALL_INVITE = 25;

	public const int GET_START_GAME = 26;

	public const int SEND_USER_ACTION = 27;

	public const int GET_USER_ACTION = 28;

	public const int SIT_TABLE = 29;

	public const int SEND_DEAL_HAND = 30;

	public const int SEND_PAUSE_GAME = 31;

	public const int SEND_RESUME_GAME = 32;

	public const int SEND_DOUBLE_ANSWER = 33;

	public const int GET_DOUBLE_ANSWER = 34;

	public const int SEND_TAKE_BACK_REQUEST = 35;

	public const int GET_TAKE_BACK_REQUEST = 36;

	public const int SEND_TAKE_BACK_ANSWER = 37;

	public const int GET_TAKE_BACK_ANSWER = 38;

	public const int SEND_END_GAME = 39;

	public const int SEND_PROFILE_REQUEST = 40;

	public const int GET_PROFILE_REQUEST = 41;

	public const int GET_SET_OPTION = 42;

	public const int UPDATE_RATING = 43;

	public const int SEND_LEFT_GAME = 44;

	public const int SEND_LEFT_ANSWER = 45;

	public const int SEND_STANDUP_ANSWER = 46;

	public const int GET_STANDUP_REQUEST = 47;

	public const int GET_STANDUP_ANSWER = 48;

	public const int SEND_QUIT_GAME = 49;

	public const int SEND_ITEM_FOR_OKEY = 50;

	public const int WRITE_FACE_ID = 51;

	public const int SEND_GET_TEMP_FACE_ID = 52;

	public const int SEND_LAST_INFO_REQUEST = 53;

	public const int GET_LAST_INFO_REQUEST = 54;

	public const int SEND_REDEAL_HAND = 55;

	public const int SEND_GIVE_UP_REQUEST = 56;

	public const int SEND_GIVE_UP_ANSWER = 57;

	public const int SEND_REPLAY_REQUEST = 58;

	public const int SEND_REPLAY_ANSWER = 59;

	public const int SEND_SAVE_GAME_REQUEST = 60;

	public const int SEND_GAME_SAVED_INFO = 61;

	public const int SEND_PENALTY = 62;

	/// <summary>
	/// Holds the same value, 62, as SEND_PENALTY. Code comparing an incoming number cannot tell the
	/// two apart, and a single C# switch can use only one of them as a case label, because two
	/// labels with the value 62 fail to compile.
	/// </summary>
	public const int GET_PENALTY = 62;

	public const int SEND_INFO = 63;

	/// <summary>
	/// Jumps from 63 to 65, so no field in this class has the value 64. A switch over these codes
	/// reaches its default branch for 64.
	/// </summary>
	public const int SEND_WAIT = 65;

	public const int GO_DOUBLE = 66;

	public const int KICK_USER_BY_ADMIN = 67;

	public const int INVALID_LOGIN = 68;

	public const int DRAW_REQUEST = 69;

	public const int DRAW_ANSWER = 70;

	public const int END_GAME_PAT = 71;

	public const int EMAIL_HISTORY = 72;

	public const int END_BY_LOSER = 73;

	public const int END_WAIT = 74;

	public const int IGNORE_PLAYER = 75;

	public const int GET_IGNORED_PLAYERS = 76;

	public const int ADD_REMOVE_FRIENDS = 77;

	public const int GET_FRIENDS = 78;

	public const int ADD_FRIENDS_REQUEST = 79;

	public const int ADD_FRIENDS_ANSWER = 80;

	public const int WARN_FOR_TROOM = 81;

	public const int SEND_JOIN_MESSAGE = 82;

	public const int ANSWER_TO_JOIN_MESSAGE = 83;

	public const int TABLE_WINNER = 84;

	public const int TABLE_LOSER = 85;

	public const int TOURNAMENT_WINNER = 86;

	public const int DISABLE_ALL_BUTTONS = 87;

	public const int SET_GAME_BEGIN_MESSAGE = 88;

	public const int START_TOURNAMENT_GAME = 89;

	public const int SEND_LEFT_TOURNAMENT = 90;

	public const int REMOVE_FROM_TABLE = 91;

	public const int SET_TOURNAMENT_GAME = 92;

	public const int REMOVE_FROM_TOURNEY_TABLE = 93;

	public const int TOURNEY_MATCH_END_WAIT = 94;

	public const int ASK_FOR_WAITING_TO_TOURNEY_PLAYER = 95;

	public const int TIMER_INTERRUPT = 96;

	public const int TEAM_MEMBER_DOWN_MSG = 97;

	public const int REMOVE_TOURNEY_USER_FROM_ROOM = 98;

	public const int LOSE_BECAUSE_OF_TEAM_MEMBER = 99;

	public const int REM_TOURNEY_TABLE_AFTER_HOST_LEAVE = 100;

	public const int REM_TOURNEY_LISTENER = 101;

	public const int SEND_SAME_GAME_MESSAGE = 102;

	public const int UPDATE_RATING_ALL_ROOMS = 103;

	/// <summary>
	/// After 103 the values jump to 110, leaving 104 to 109 unused. From here on, codes come in
	/// blocks with unused numbers between them, such as 129, 132 to 139 and 141 to 149.
	/// </summary>
	public const int MASSIVE_KICK_ROOM = 110;

	public const int MASSIVE_KICK_SERVER = 111;

	public const int SILENT_LOBBY = 112;

	public const int PREVENT_PRIVATE_MSG = 113;

	public const int STATUS_TO_INVISIBLE = 114;

	public const int MASSIVE_KICK_BY_NAME = 115;

	public const int END_WAIT_GAME = 116;

	public const int SEND_END_WAIT_GAME_MESSAGE = 117;

	public const int SEND_NORMAL_GAME_JOIN = 118;

	public const int SEND_UPDATE_MEMBER_INFO = 119;

	public const int UPDATE_PERSONAL_MESSAGE = 120;

	public const int SOLD_MASSIVE_KICK_SERVER = 121;

	public const int SOLD_MASSIVE_KICK_BY_NAME = 122;

	public const int REMOVE_BAN_TIME_FOR_SOLD_USER = 123;

	public const int SOLD_ROOM_CLOSED = 124;

	public const int SOLD_ROOM_KICK = 125;

	public const int ADD_TO_FAVORITE_ROOM = 126;

	public const int SEND_WAIT_GAME_OR_BOT = 127;

	public const int REMOVE_BOT_TO_SIT = 128;

	public const int GET_ALL_GIFTS = 130;

	public const int SEND_GIFT = 131;

	/// <summary>
	/// This is the only code between 132 and 149. The nearest fields are SEND_GIFT at 131 and
	/// KICK_FROM_ONLY_ROOM at 150.
	/// </summary>
	public const int GET_STARTDONTWAIT_REQUEST = 140;

	public const int KICK_FROM_ONLY_ROOM = 150;

	public const int SEND_BAD_GOOD_WORDS = 151;

	public const int REMOVE_BAN_TIME_FOR_USER = 152;

	public const int CANCEL_SILENT_LOBBY = 153;

	public const int SEND_VIP_PROPERTIES = 160;

	public const int STATUS_TO_PRIVATE_MESSAGING = 161;

	public const int STATUS_TO_BLOCK_UNREGISTERED_USERS = 162;

	/// <summary>
	/// Skips 163, so the STATUS_TO_ codes here are 161, 162 and 164 to 167, not one unbroken run.
	/// </summary>
	public const int STATUS_TO_BLOCK_NEW_USERS = 164;

	public const int STATUS_TO_LIMITATION = 165;

	public const int STATUS_TO_VIP_PROPERTIES = 166;

	public const int STATUS_TO_ROOM_MESSAGING = 167;

	/// <summary>
	/// Starts a block at 182 after a gap of 168 to 181. Within this block 189 is unused,
	/// LOSING_MUCH taking 190.
	/// </summary>
	public const int RESTART_COUNTER = 182;

	public const int RATING_NOT_SUFFICIENT_TABLE = 183;

	public const int SAME_IP_NOT_ALLOWED = 184;

	public const int COMPLAIN_ABOUT_NICK = 185;

	public const int COMPLAIN_ABOUT_CHAT = 186;

	public const int SEND_PUNISHMENT_CHAT = 187;

	public const int SEND_SUPERNICK_PUNISHMENT = 188;

	public const int LOSING_MUCH = 190;

	public const int GUESTANDNICK_NOT_ALLOWED = 191;

	public const int KICKED_BECAUSE_NO_ACTION = 210;

	public const int I_AM_SUSPENDING = 220;

	public const int MOBILE_AWAKE = 221;

	/// <summary>
	/// The largest gap in the class is here, from 222 to 349. The codes from 350 onward form their
	/// own runs: 350 to 358, 370 and 371, 400, and 410 and 411.
	/// </summary>
	public const int SEND_CIRRUSID = 350;

	public const int SEND_REQUEST_FOR_CIRRUSIDS = 351;

	public const int GET_CIRRUSIDS = 352;

	public const int GET_CAMTABLE_ALREADY_OPEN = 353;

	public const int REPORT_CAM_USER = 354;

	public const int CAM_USER_ALREADY_REPORTED = 355;

	public const int SEND_REPORT_HASH = 356;

	public const int GET_REPORT_HASH_SENT = 357;

	public const int CAM_CONNECT_FAIL = 358;

	public const int FEEDBACK = 370;

	public const int FEEDBACK_RATING = 371;

	public const int SEND_LOG = 400;

	/// <summary>
	/// STATUS_TO_BLOCK_REGISTERED_USERS and STATUS_TO_BLOCK_GUESTS sit at 410 and 411, far from the
	/// other STATUS_TO_BLOCK_ codes at 162 and 164. Code that groups these codes by number range
	/// will not find them together.
	/// </summary>
	public const int STATUS_TO_BLOCK_REGISTERED_USERS = 410;

	/// <summary>
	/// At 411 this is the highest code in the class, so any value above it is not a defined
	/// command.
	/// </summary>
	public const int STATUS_TO_BLOCK_GUESTS = 411;
}
