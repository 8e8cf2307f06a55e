/*
 * Login request carrying the user type set by Protocol_MemberJoin's constructor, the osid, and the
 * OS, app version and device model. SendData runs the base step, then posts to /user/userlogin
 * under API_USER_LOGIN.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Protocol_Login : ProtocolManager.ProtocolDataBase
{
    public Protocol_Login(string osid, bool isLoading = true) : base(isLoading)
    {        
        AddData("usertype", UserInfo.UserType);        
        AddData("osid", osid);
        AddData("os", SingletonGameObject<ProtocolManager>.Instance.GetOSType());
        AddData("osver", NativeManager.deviceOSVersion());
        AddData("appver", Application.version);
        AddData("device", SystemInfo.deviceModel);
    }

    public override void SendData()
    {
        base.SendData();
        ProtocolManager.helper.post(API_ID.API_USER_LOGIN, ProtocolManager.BaseServerURL + "/user/userlogin", _pData);
    }

    
}
