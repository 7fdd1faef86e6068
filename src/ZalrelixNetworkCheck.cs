/*
 * Decides at startup whether the game may go on. It posts app, channel, platform and language to a
 * config endpoint and reads feature switches and a minimum version from the reply. When the key1
 * switch is on, it also sends an RSA-encrypted SHA-1 fingerprint of the Android signing
 * certificate for verification. Each path that gets through ends in ReadyStartGame, which compares
 * Application.version with the minimum version and either loads the "open" scene or shows the
 * warning object's text. The switch and version fields are shared state: GetZalrelixSwitchState
 * writes them, and they are read only after it finishes.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using SimpleJSON;

public class ZalrelixNetworkCheck : MonoBehaviour
{
    //默认先进入游戏,若无法连接服务器且无法连接网络则提示用户开启网络

    //脚本功能: 反作弊验证 兑换码开关 防沉迷开关

    private string appName = "cutit";
    private string platform = "android";
    private string language = "chinese";
    private string channel;

    private string signAppName = "cutit";
    private string signChannelId;
    //签名校验用的
    private string signPublicKey = "MIGfMA0GCSqGSIb3DQEBAQUAA4GNADCBiQKBgQCt5nQfiP3SKYjtfWvYb7La4zrPbTjOmPM+WgEG2X9VlYSHQke8yFBnGI3DvfahimIqVwY34hbdZBZePzVlvqQHvEynuaLUWu4x4Wt9UGL3LrK6p/UkdW7JRruUxGqIDyActwaWvlv2sGXOkw9Fqitn8vJ6JQz/c5uDY0sSZyzgxQIDAQAB";

    private bool isServerOnline = false;
    private bool isNetworkUseable = false;
    private bool isCheckSignOn = false;

    /// <summary>
    /// key_1 enables the signature check; it is set from the "key1" value of the config response
    /// and stays false until then.
    /// </summary>
    private bool key_1;
    private bool key_2;
    private bool key_3;

    private bool redeemCodeSwitch;
    public bool RedeemCodeSwitch => redeemCodeSwitch;

    private bool antiAddictionSwitch;
    public bool AntiAddictionSwitch => antiAddictionSwitch;

    /// <summary>
    /// Minimum version used when the config request fails or returns no "miniVersion"; it must keep
    /// three dot-separated integers, because CheckCurrentCanStart parses exactly three parts.
    /// </summary>
    private string serverMinVersion = "1.0.0";

    private string testSHA = "D6:93:A1:37:FB:D1:1E:E0:0E:BE:E6:F5:86:14:50:39:21:14:E4:8C";

    private bool isNeedNetwork;

    /// <summary>
    /// Static, so it can be read without an instance; Jump2Offical opens it only when it is
    /// non-empty.
    /// </summary>
    public static string officalLink;

    private string umengChannel;

    private void InitParams()
    {
        channel = "3839";
        signChannelId = "6";
        officalLink = "https://www.3839.com/a/106905.htm";
        umengChannel = "m3839";
    }

    public void Start()
    {
        // Must run before StartCoroutine, because the coroutine runs up to its first yield at once
        // and its requests serialize channel and signChannelId.
        InitParams();

        StartCoroutine(StartAndroidCheck());
        Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", umengChannel);
        Umeng.Analytics.SetLogEnabled(false);
    }

    private IEnumerator StartIOSCheck()
    {
        yield return GetZalrelixSwitchState();
        ReadyStartGame();
    }

    private IEnumerator StartAndroidCheck()
    {
        // When isNeedNetwork is false, the reachability and ping checks are skipped and the config
        // request runs straight away.
        if (isNeedNetwork)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                ShowConnectNetworkTips();
                yield break;
            }

            yield return PingCheck("api.gamestudio.example", b =>
            {
                isServerOnline = b;
            });

            // If the game server does not answer but a general host does, the game starts with
            // default switches and the "1.0.0" minimum, and the config and signature checks are
            // skipped.
            if (!isServerOnline)
            {
                yield return PingCheck("www.baidu.com", b1 =>
                {
                    isNetworkUseable = b1;
                });
                if (isNetworkUseable)
                {
                    ReadyStartGame();
                }
                else
                {
                    ShowConnectNetworkTips();
                }
                yield break;
            }
        }

        // Waits for the config reply so that key_1 and serverMinVersion hold the server's values
        // before the branch below.
        yield return GetZalrelixSwitchState();

        if (key_1)
        {
            yield return CheckSignAndStart();
        }
        else
        {
            ReadyStartGame();
        }
    }

    private IEnumerator CheckSignAndStart()
    {
        #region 带签名的方法

        string sign = GetSign();
        Debug.Log("jj: sign = " + sign);
        string encrySign = RSAEncrypt(signPublicKey, sign);
        string url = "https://api.gamestudio.example/gamestudio/app/antiCheatVerification";

        Dictionary<string, string> requestDict = new Dictionary<string, string>()
        {
            {"appName",signAppName},
            {"channelId",signChannelId},
            {"sign",encrySign}
        };

        string requestString = ZalrelixNetworkCheck.DictionaryToJsonString(requestDict);
        byte[] bytes = Encoding.UTF8.GetBytes(requestString);

        UnityWebRequest webRequest = new UnityWebRequest(url, "POST");
        webRequest.uploadHandler = new UploadHandlerRaw(bytes);
        //接收的内容，如果要接收的是服务端返回的，比如Json数据
        webRequest.downloadHandler = new DownloadHandlerBuffer();
        //- 发送头文件
        webRequest.SetRequestHeader("Content-Type", "application/json");

        yield return webRequest.SendWebRequest();

        // On a transport or HTTP failure, the signature check is skipped and the game starts,
        // unless isNeedNetwork is set.
        if (webRequest.isHttpError || webRequest.isNetworkError)
        {
            if (isNeedNetwork)
            {
                ShowConnectNetworkTips();
            }
            else
            {
                ReadyStartGame();
            }
        }
        else
        {
            var json = JSON.Parse(webRequest.downloadHandler.text);
            // A reply without resultCode reads as 233 and falls to the last branch. There only the
            // message is logged: no scene load and no warning follow, so the player stays on the
            // current scene.
            int resultCode = json.GetValueOrDefault("resultCode", 233);//233是发生异常，占个位子
            if (resultCode == 0)
            {
                ReadyStartGame();
            }
            else if (resultCode == 99)
            {
                ShowSignErrorTips();
            }
            else
            {
                Debug.Log("jj: error = " + (string)json.GetValueOrDefault("message", "获取不到错误信息"));
            }
        }

        #endregion
    }

    public static string RSAEncrypt(string pubKey, string content)
    {
        MyRSA.RSA rsa = new MyRSA.RSA();
        return rsa.EncryptByPublicKey(content, pubKey);
    }


    private void ShowConnectNetworkTips()
    {
    }

    private void ReadyStartGame()
    {
        CheckMinVersion();
    }

    private void ShowSignErrorTips()
    {
        // The text tells the player that the install package is damaged and that the latest
        // version should be downloaded from the official site.
        string tips = "安装包已损坏,请到官网下载最新版本";
        warning.SetActive(true);
        warning.transform.Find("Text").GetComponent<Text>().text = tips;
    }

    public void Jump2Offical()
    {
        if (officalLink != null && officalLink!=string.Empty)
        {
            Application.OpenURL(officalLink);
        }
        // Runs even when no link is set, so this button always quits the app.
        Application.Quit();
    }

    private void CheckMinVersion()
    {
        string targetVersion = serverMinVersion;
        string currentVersion = Application.version;
        Debug.Log(string.Format("当前游戏版本号:{0},网络可运行版本号:{1}",currentVersion,targetVersion));
        if (CheckCurrentCanStart(targetVersion, currentVersion))
        {
            SceneManager.LoadScene("open");
        }
        else
        {
            string tips = "当前版本太低,已不兼容,请到官网下载最新版本";
            warning.SetActive(true);
            warning.transform.Find("Text").GetComponent<Text>().text = tips;
        }
    }

    public GameObject warning;

    /// <summary>
    /// Compares the versions part by part, and the first part that differs decides. Target "1.2.0"
    /// against current "1.1.9": the majors match, and 1 is less than 2, so the result is false.
    /// Target "1.2.0" against current "1.2.0" reaches the last part, where 0 &gt;= 0 gives true.
    /// </summary>
    private bool CheckCurrentCanStart(string targetVersion, string currentVersion)
    {
        // Both strings need at least three numeric parts; "1.0" would throw on index 2, and
        // "1.0.a" would throw in int.Parse.
        var targetVersionArr = targetVersion.Split('.');
        int targetVersionOne = int.Parse(targetVersionArr[0]);
        int targetVersionTwo = int.Parse(targetVersionArr[1]);
        int targetVersionThree = int.Parse(targetVersionArr[2]);

        var currentVersionArr = currentVersion.Split('.');
        int currentVersionOne = int.Parse(currentVersionArr[0]);
        int currentVersionTwo = int.Parse(currentVersionArr[1]);
        int currentVersionThree = int.Parse(currentVersionArr[2]);

        if (currentVersionOne != targetVersionOne)
        {
            return currentVersionOne > targetVersionOne;
        }
        if (currentVersionTwo != targetVersionTwo)
        {
            return currentVersionTwo > targetVersionTwo;
        }

        if (currentVersionThree >= targetVersionThree)
        {
            return true;
        }

        return false;
    }

    public string GetSign()
    {
        // Reads the running activity's package signatures through JNI, so this works only on an
        // Android player.
        AndroidJavaClass jclass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jclass.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject pm0 = jo.Call<AndroidJavaObject>("getPackageManager");
        string packageName = jo.Call<string>("getPackageName");
        int GET_SIGNATURES = pm0.GetStatic<int>("GET_SIGNATURES");
        AndroidJavaObject packageInfo = pm0.Call<AndroidJavaObject>("getPackageInfo", packageName,
            GET_SIGNATURES);
        AndroidJavaObject[] signatures = packageInfo.Get<AndroidJavaObject[]>("signatures");
        // Only the first signature is hashed; with none, the literal "null sign" is what gets
        // encrypted and sent.
        if (signatures != null && signatures.Length > 0)
        {
            byte[] bytes = signatures[0].Call<byte[]>("toByteArray");
            string sha1String = GetSha(bytes);
            sha1String = sha1String.ToUpper();
            StringBuilder sb = new StringBuilder();
            // Puts a colon before every even index after 0, so "abcd1234" becomes "AB:CD:12:34". A
            // 40-character SHA-1 hex string comes out as 20 pairs joined by 19 colons.
            for (int i = 0; i < sha1String.Length; i++)
            {
                if (i > 0 && i % 2 == 0)
                {
                    sb.Append(':');
                }

                sb.Append(sha1String[i]);
            }

            return sb.ToString();
        }

        return "null sign";
    }

    /// <summary>
    /// Produces lowercase hex, two characters per byte, so a 20-byte SHA-1 gives 40 characters. Any
    /// failure is rethrown as a plain Exception whose message keeps only the original message.
    /// </summary>
    private string GetSha(byte[] bytedata)
    {
        try
        {
            SHA1CryptoServiceProvider sha = new SHA1CryptoServiceProvider();
            byte[] sha1data = sha.ComputeHash(bytedata);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < sha1data.Length; i++)
            {
                sb.Append(sha1data[i].ToString("x2"));
            }

            return sb.ToString();
        }
        catch (Exception e)
        {
            throw new Exception("GetSha1 fail,error:" + e.Message);
        }
    }

    private IEnumerator GetZalrelixSwitchState()
    {
        string url = "https://api.gamestudio.example/gamestudio/app/crossEncryption";
        Dictionary<string, string> requestDict = new Dictionary<string, string>()
        {
            {"appName",appName},
            {"channel",channel},
            {"platform",platform},
            {"language",language}
        };
        string requestString = ZalrelixNetworkCheck.DictionaryToJsonString(requestDict);
        byte[] bytes = Encoding.UTF8.GetBytes(requestString);

        UnityWebRequest webRequest = new UnityWebRequest(url, "POST");
        webRequest.uploadHandler = new UploadHandlerRaw(bytes);
        //接收的内容，如果要接收的是服务端返回的，比如Json数据
        webRequest.downloadHandler = new DownloadHandlerBuffer();
        //- 发送头文件
        webRequest.SetRequestHeader("Content-Type", "application/json");

        yield return webRequest.SendWebRequest();

        // On failure only the error is logged; the switches keep their current values, false on
        // the first run, and the minimum stays "1.0.0".
        if (webRequest.isHttpError || webRequest.isNetworkError)
        {
            Debug.Log("SendPost:" + webRequest.error);
        }
        else
        {
            try
            {
                // The indexer throws when a key is missing, and the empty catch swallows it.
                // Fields assigned before the missing key keep their new values, and the ones after
                // it keep their old values, so the order of these lines matters.
                var switchState = ZalrelixNetworkCheck.JsonStringToDictionary(webRequest.downloadHandler.text);
                antiAddictionSwitch = switchState["antiAddiction"].Equals("ON");
                redeemCodeSwitch = switchState["redeemCode"].Equals("ON");
                key_1 = switchState["key1"].Equals("ON");
                key_2 = switchState["key2"].Equals("ON");
                key_3 = switchState["key3"].Equals("ON");
                // An empty or whitespace "miniVersion" keeps the previous minimum instead of
                // replacing it.
                if (!string.IsNullOrWhiteSpace(switchState["miniVersion"]))
                {
                    serverMinVersion = switchState["miniVersion"];
                }
            }
            catch (Exception)
            {
            }
        }
    }

    private IEnumerator PingCheck(string ip, Action<bool> callback)
    {
        Ping ping = new Ping(ip);

        // Polls every 0.1 seconds for at most 20 rounds, so a host that has not answered after
        // about two seconds counts as unreachable.
        for (int addTimes = 0; !ping.isDone && addTimes < 20; addTimes++)
        {
            yield return new WaitForSeconds(0.1f);
        }

        // Success means only that the ping finished inside the window; the measured time is not
        // checked.
        if (ping.isDone)
        {
            callback?.Invoke(true);
            Debug.Log("jj is tong" + ip);
        }
        else
        {
            callback?.Invoke(false);
            Debug.Log("jj is butong" + ip);
        }
    }


    /// <summary>
    /// Every value is written as a JSON string, so the config request body looks like
    /// {"appName":"cutit","channel":"3839",...}.
    /// </summary>
    public static string DictionaryToJsonString(Dictionary<string, string> dict)
    {
        //使用SimpleJSON第三方插件中的JSONObject（灰常好用）
        JSONObject dataObj = new JSONObject();
        foreach (KeyValuePair<string, string> pair in dict)
        {
            //添加键值对
            JSONString jd = new JSONString(pair.Value);
            dataObj.Add(pair.Key, jd);
        }
        //转进成Json字符串并返回
        return dataObj.ToString();
    }

    /// <summary>
    /// Flattens only the top level of the reply. Each value goes through JSONNode's string
    /// conversion, so the switch values are compared as text such as "ON".
    /// </summary>
    public static Dictionary<string, string> JsonStringToDictionary(string jsonData)
    {
        var resultDict = new Dictionary<string, string>();
        var data = JSON.Parse(jsonData);
        JSONNode defualtforStringParams = new JSONString("");
        foreach (string key in data.Keys)
        {
            // The fallback only applies if a listed key has no value, since every key here comes
            // from data.Keys.
            resultDict.Add(key, data.GetValueOrDefault(key, defualtforStringParams));
        }

        return resultDict;
    }


}
