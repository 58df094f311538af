/*
 * Persistent singleton that receives Skillz match callbacks. matchWillBegin stores the match and
 * loads the active game's scene, while skillzWillExit clears it, loads the home scene and quits.
 * Awake keeps the first instance across scene loads and registers it, and later copies destroy
 * themselves.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TetherSkillzDelegateCommon : MonoBehaviour, SkillzMatchDelegate
{
    public static TetherSkillzDelegateCommon instance;

    public static SkillzSDK.Match lastMatchInfo;
    public void matchWillBegin(SkillzSDK.Match matchInfo)
    {
        lastMatchInfo = matchInfo;
        SceneManager.LoadScene(AppModel.GameScene(AppModel.ActiveConfig));
    }

    public void skillzWillExit()
    {
        lastMatchInfo = null;
        SceneManager.LoadScene(AppModel.HomeScene);
        Application.Quit();
    }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            register();
        }
        else
            Destroy(gameObject);
    }

    private void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    public void register()
    {
        // register overwrites instance unconditionally, so calling it on another object replaces
        // the singleton and the Skillz delegate.
        instance = this;
        SkillzDelegate.AssignSkillzDelegate(this);
    }

}
