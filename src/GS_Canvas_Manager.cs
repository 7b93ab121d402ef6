/*
 * Drives the login and registration dialog: it switches among the choice, login and register
 * panels, enables each OK button only while its form is valid, and writes the entered credentials
 * into PlayerBinaryDataManager.PlayerData before asking the services to log in or register. Start
 * wires the field validators, the services' error events and the Dispather signals, so service
 * errors appear in the error panel and the dialog closes itself when authentication or
 * registration succeeds. OnDestroy removes the two error handlers that Start added.
 */
using GameSparks.Api.Responses;
using System;
using UnityEngine;
using UnityEngine.UI;

public class GS_Canvas_Manager : MonoBehaviour {

    public GameObject Choise;
    public GameObject Login;
    public GameObject Register;
    public GameObject Error;

    [Header("Login")]
    public InputField Login_LoginField;
    public InputField Login_PassField;
    public Button LoginOK;
    public Toggle RememberMe;
    public Toggle LinkGPG;

    [Header("Register")]
    public InputField Register_NameField;
    public InputField Register_LoginField;
    public InputField Register_PassField;
    public InputField Register_Pass2Field;
    public Button RegisterOK;

    [Header("Error")]
    public Text ErrorText;

    /// <summary>
    /// The changed text passed in is ignored and all four fields are reread. The button is enabled
    /// only when every field is non-empty and both passwords match exactly, so "abc" and "abc "
    /// keep it disabled.
    /// </summary>
    private void RegisterValidator(String dummy)
    {
        if (!String.IsNullOrEmpty(Register_NameField.text)&& !String.IsNullOrEmpty(Register_LoginField.text)&& !String.IsNullOrEmpty(Register_PassField.text) &&  !String.IsNullOrEmpty(Register_Pass2Field.text) && Register_PassField.text == Register_Pass2Field.text)
        {
            RegisterOK.interactable = true;
        }
        else 
        {
            RegisterOK.interactable = false;
        }
    }

    /// <summary>
    /// A change to either login field rechecks both, and the button is enabled only while neither
    /// is empty.
    /// </summary>
    private void LoginValidator(String dummy)
    {
        if (!String.IsNullOrEmpty(Login_LoginField.text) && !String.IsNullOrEmpty(Login_PassField.text))
        {
            LoginOK.interactable = true;
        }
        else 
        {
            LoginOK.interactable = false;
        }
    }

    public void Start()
    {
        Register_NameField.onValueChanged.AddListener(RegisterValidator);
        Register_LoginField.onValueChanged.AddListener(RegisterValidator);
        Register_PassField.onValueChanged.AddListener(RegisterValidator);
        Register_Pass2Field.onValueChanged.AddListener(RegisterValidator);
        Login_LoginField.onValueChanged.AddListener(LoginValidator);
        Login_PassField.onValueChanged.AddListener(LoginValidator);
        Singleton<GameSparksServices>.GetInstance().AuthentificationError += this.ShowError;
        Singleton<GameSparksServices>.GetInstance().RegisterError += this.ShowError;
        // Two handlers share GS_AuthentificationDone, so a successful login both hides the canvas
        // and runs OnLogin's purchase transfer check. Registration success only hides it.
        Singleton<Dispather>.GetInstance().Signal.AddListener(Signal.GS_AuthentificationDone, CloseGS_Canvas);
        Singleton<Dispather>.GetInstance().Signal.AddListener(Signal.GS_AuthentificationDone, OnLogin);
        Singleton<Dispather>.GetInstance().Signal.AddListener(Signal.GS_RegistrationDone, CloseGS_Canvas);
    }

    // The services outlive the dialog, so a dialog gone with its scene takes its handlers along.
    // At quit the services may be gone first, and asking for them then would make new ones.
    private void OnDestroy()
    {
        if (FindObjectOfType<GameSparksServices>() == null)
        {
            return;
        }
        Singleton<GameSparksServices>.GetInstance().AuthentificationError -= this.ShowError;
        Singleton<GameSparksServices>.GetInstance().RegisterError -= this.ShowError;
    }

    public void SendLoginRequest()
    {
        // PlayerData is filled before Login is called and saved only after it, so the saved copy
        // has a blank password when remember-me is off.
        PlayerBinaryDataManager.PlayerData.UserName = Login_LoginField.text;
        PlayerBinaryDataManager.PlayerData.PlayerPass = Login_PassField.text;
        PlayerBinaryDataManager.PlayerData.AutoLogin = RememberMe.isOn;
        Singleton<Dispather>.GetInstance().Logger.WriteLog("Login request");
        Singleton<Dispather>.GetInstance().PlayerServices.Login();
        // Without remember-me the password goes out with the request only and is not saved.
        if (!RememberMe.isOn)
        {
            PlayerBinaryDataManager.PlayerData.PlayerPass = string.Empty;
        }
        PlayerBinaryDataManager.SaveBinaryPrefs();
    }

    private void OnLogin()
    {
        // The toggle is read when the success signal arrives, not when the request was sent.
        if (LinkGPG.isOn)
        {
            Singleton<GPGToGamesparksHelper>.GetInstance().TransferPurchases();
        }
    }

    public void SendRegiserRequest()
    {
        // Unlike login, the credentials and display name are saved before Register is called, and
        // the password is saved whatever the remember-me toggle says.
        PlayerBinaryDataManager.PlayerData.UserName = Register_LoginField.text;
        PlayerBinaryDataManager.PlayerData.PlayerPass = Register_PassField.text;
        PlayerBinaryDataManager.PlayerData.PlayerName = Register_NameField.text;
        PlayerBinaryDataManager.SaveBinaryPrefs();
        Singleton<Dispather>.GetInstance().Logger.WriteLog("Register request");
        Singleton<GameSparksServices>.GetInstance().Register();
    }

    public void ShowLoginUI()
    {
        Choise.SetActive(false);
        Login.SetActive(true);
        Register.SetActive(false);
    }

    public void ShowRegisterUI()
    {
        Choise.SetActive(false);
        Login.SetActive(false);
        Register.SetActive(true);
    }

    public void ShowChoiser()
    {
        Choise.SetActive(true);
        Login.SetActive(false);
        Register.SetActive(false);
    }

    public void CloseGS_Canvas()
    {
        gameObject.SetActive(false);
    }

    public void OpenGS_Canvas()
    {
        // While a player is connected, opening the dialog logs out instead and leaves the canvas
        // as it is. Otherwise it shows the canvas starting at the choice panel.
        if(Singleton<Dispather>.GetInstance().PlayerServices.ConnectedNow)
        {
            
            Singleton<Dispather>.GetInstance().PlayerServices.Logout();
            return;
        }
        gameObject.SetActive(true);
        ShowChoiser();
    }

    /// <summary>
    /// Errors from both the authentication and the register events land here, and the panel stays
    /// open until HideError is called.
    /// </summary>
    public void ShowError(String errortext)
    {
        Error.SetActive(true);
        ErrorText.text = errortext;
    }

    public void HideError()
    {
        Error.SetActive(false);
    }

}
