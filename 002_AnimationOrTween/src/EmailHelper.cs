/*
 * Sends a ReadEmail request carrying the email id under EI, with no callback.
 */
using System.Collections;

public class EmailHelper{

    public static void ReadEmail(int emailId)
    {
        Hashtable t = new Hashtable();
        t.Add("EI", emailId);
        Manager.WebServer.LoadDBCode("Player", "ReadEmail", t, null);
    }
}
