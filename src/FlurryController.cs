using System.Collections;
#if NO_SERVICES
#else
public class FlurryController
{
    public FlurryController(){
    }
    public void Login()
    {
        FlurryManager.logEvent("Logined");
    }

    public void EnterDame()
    {
        FlurryManager.logEvent("enter_game");
    }

    public void LevelFailed(int lvl = 0)
    {
        Hashtable param = new Hashtable();
        param.Add("lvl", lvl);
        FlurryManager.logEvent("level_failed",param);
    }

    public void MainMenu()
    {
        FlurryManager.logEvent("main_menu");   
    }

    public void Events(string name, params string[] parameter)
    {
        Hashtable param = new Hashtable();
        for (int i = 0; i < parameter.Length - 1; i += 2)
            param.Add(parameter[i], parameter[i + 1]);
        FlurryManager.logEvent(name, param);
    }

    public void SimpleEvent(string name)
    {
        FlurryManager.logEvent(name);
    }
}
#endif
