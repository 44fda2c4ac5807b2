/*
 * Runs the first-round guest flow. Run shows a splash prefab under this object, asks the HTTP
 * controller for a guest login, and on a usable reply stores guest login state in Constants and
 * starts FirstRoundRoutine. The routine waits for the MainMenu scene, picks a room unless the
 * player is already in one, asks GameManager to connect, and then waits for the Game scene. While
 * waiting it sends SendMasaKur once the player is in a room. If Game does not load within ten
 * seconds, it posts a support report and returns to LoginMenu.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;

public class FirstRoundController : MonoBehaviour
{

    private static FirstRoundController instance;
    /// <summary>
    /// Lazy singleton: it reuses an instance found in the scene, otherwise creates a new GameObject
    /// with this component, and in either case keeps it across scene loads.
    /// </summary>
    public static FirstRoundController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(FirstRoundController)) as FirstRoundController;
                
                if (instance == null)
                {
                    instance = new GameObject("FirstRoundController").AddComponent<FirstRoundController>();
                }
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }

    private GameObject goObjSplash;

    public void Run()
    {

        GameObject splashScreen = (GameObject)Resources.Load("Prefabs/FirstRoundSplash", typeof(GameObject));
        goObjSplash = GameObject.Instantiate(splashScreen);
        goObjSplash.transform.SetParent(transform);
       
        HTTPController.instance.GuestLogin((data) =>
        {
            // An empty reply or "-1" counts as a failed login; the message box's confirm action
            // goes back to LoginMenu and destroys this controller.
            if(string.IsNullOrEmpty(data) || data == "-1")
            {
                GUIManager.Instance.ShowMessage("Lütfen daha sonra tekrar deneyiniz.", "Giriş", () =>
                {
                    SceneLoader.Instance.LoadScene("LoginMenu");
                    Destroy(gameObject);
                }, "Tamam", null, "iptal");
                return;
            }
            var jObj = SimpleJSON.JSON.Parse(data);
            
            Constants.loginData = (string)jObj["cvalue"];
            Constants.username = "Misafir";
            Constants.loginState = LoginState.GUEST;


            StartCoroutine("FirstRoundRoutine");
            GameManager.Instance.LoginSucceeded(Constants.username, LoginState.GUEST, string.Empty);
        });
    }

    IEnumerator FirstRoundRoutine()
    {
        while (SceneLoader.GetLoadedSceneName() != "MainMenu")
        {
            yield return null;
        }

        goObjSplash.SetActive(false);
        yield return null;
        goObjSplash.SetActive(true);
        if (!GameManager.Instance.IsPlayerInRoom() || Constants.lastConnectedRoom == null)
        {
            Constants.lastConnectedRoom = null;
            Room selRoom = null;
            // Among "normal" rooms, the busiest one with fewer than 60 players is chosen; for
            // example, counts 70, 55 and 40 pick the 55 room. If every room has 60 or more
            // players, a random normal room is taken; the integer Range excludes its upper bound,
            // so the index stays inside the list.
            var zenvonoRooms = Constants.initialData.rooms.Where(r => r.roomtype == "normal").ToList();
            var roomsBusiestFirst = zenvonoRooms.OrderByDescending(x => int.Parse(x.playercount));
            foreach (var room in roomsBusiestFirst)
            {
                if (int.Parse(room.playercount) < 60)
                {
                    selRoom = room;
                    break;
                }
            }
            if(selRoom == null)
            {
                selRoom = zenvonoRooms[UnityEngine.Random.Range(0, zenvonoRooms.Count)];
            }
            Constants.lastConnectedRoom = new Game();
            Constants.lastConnectedRoom.ip = selRoom.server;
            Constants.lastConnectedRoom.port = int.Parse(selRoom.port);
            Constants.lastConnectedRoom.roomId = selRoom.roomid;
            Constants.lastConnectedRoom.roomname = selRoom.roomname;



        }

        // The connect arguments are passed as strings in this order: ip, port, room id, "0" and
        // room name.
        GameManager.Instance.ConnectToServer(new string[]{Constants.lastConnectedRoom.ip,"" + Constants.lastConnectedRoom.port,Constants.lastConnectedRoom.roomId,"0",Constants.lastConnectedRoom.roomname});
        var sentMasakur = false;
        // Records when the connect began; the loop below gives the Game scene ten seconds to load
        // before reporting the server as unreachable.
        var checkTime = Time.time;
        while (SceneLoader.GetLoadedSceneName() != "Game")
        {
            if(checkTime + 10f < Time.time)
            {
                WWWForm reportForm = new WWWForm();
                reportForm.AddField("version", GameManager.Version.ToString(System.Globalization.CultureInfo.InvariantCulture));
                reportForm.AddField("un", "Oyun ici sorun !!!");
                reportForm.AddField("sikayetBasligi", "Servera ulasilamiyor.");
                reportForm.AddField("sikayet", Constants.lastConnectedRoom.ip + "    " + Constants.lastConnectedRoom.port + "     " + Constants.lastConnectedRoom.roomname);
                reportForm.AddField("paketler", "mobil");
                reportForm.AddField("type", "2");
                StartCoroutine(HTTPController.instance.MakeHTTPFORM("http://games.example/mobileClient/supportMail.php", reportForm, onSendSupportMail));
                Constants.isFirstRound = false;
                SceneLoader.Instance.LoadScene("LoginMenu");
                // The object is not destroyed here, because destroying it would stop the support
                // report coroutine that was started on it; onSendSupportMail destroys it once the
                // request calls back.
                yield break;
            }
            // sentMasakur makes SendMasaKur(true) go out only once, on the first frame the player
            // is found in a room.
            if (GameManager.Instance.IsPlayerInRoom() && !sentMasakur)
            {
                sentMasakur = true;
                SocketController.getInstance().SendMasaKur(true);
            }
            yield return null;
        }
        Destroy(gameObject);

    }

    private void onSendSupportMail(string data)
    {
        Destroy(this.gameObject);
    }


}
