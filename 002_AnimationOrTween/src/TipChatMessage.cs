/*
 * Shows a timed tip. Show stores the text in a static field and starts a coroutine that enables
 * both panels, sets the label and fades everything in over 0.5 s. Update hides the tip 5 s after
 * the last Show: it fades out over 0.1 s and disables the panels 1 s later. Start publishes the
 * instance through the static my.
 */
using System.Collections;
using UnityEngine;

public class TipChatMessage : MonoBehaviour
{
	public UILabel label;
	public UISlicedSprite bg;
	public UIFilledSprite ico;
	public UIPanel panel;
	public UIPanel labelpanel;
	public static TipChatMessage my;
	private float lasttime;
	private bool starttime;
	private bool isShow = true;
	public TipChatMessage()
	{
	}

    private static string message = "\n";
	private void Start()
	{
		my = this;
		this.panel.enabled = false;
	}
	
    public void Show(string mes)
    {
         message = mes;
		 StartCoroutine (WaitShow ());
	}
	
    IEnumerator WaitShow()
    {
        // isShow starts true, so the first Show is immediate. After a Hide, waiting 1 s lets
        // PanelEnable, which disables the panels 1 s after hiding, fire before they are
        // re-enabled. Example: a Show 0.5 s after Hide re-enables the panels at 1.5 s, after the
        // disable at 1.0 s.
        if (!isShow)
        {
            yield return new WaitForSeconds(1);
        }
		this.lasttime = Time.time;
		this.starttime = true;
		
		isShow = true;
		
		this.panel.enabled = true;
		this.labelpanel.enabled = true;
		
        if (this.ico.atlas == null)
        {
            this.ico.spriteName = "I_FP_XLB";
            this.ico.MakePixelPerfect();
        }
        this.label.text = message;
		
        TweenAlpha.Begin(this.label.gameObject, 0.5f, 1f);
        TweenAlpha.Begin(this.bg.gameObject, 0.5f, 1f);
        TweenAlpha.Begin(this.ico.gameObject, 0.5f, 1f);
        TweenAlpha.Begin(this.labelpanel.gameObject, 0.5f, 1f);
	}
    
    public void Hide()
    {
        if (isShow)
        {
            isShow = false;          
            StartCoroutine(PanelEnable());
            TweenAlpha.Begin(this.label.gameObject, 0.1f, 0f);
            TweenAlpha.Begin(this.bg.gameObject, 0.1f, 0f);
            TweenAlpha.Begin(this.ico.gameObject, 0.1f, 0f);
            TweenAlpha.Begin(this.labelpanel.gameObject, 0.1f, 0f);           
        }
    }
    IEnumerator PanelEnable()
    {      
        yield return new WaitForSeconds(1);
        this.panel.enabled = false;
        this.labelpanel.enabled = false;
    }

	private void Update()
	{
        if ((Time.time > (this.lasttime + 5)) && this.starttime)
		{
            this.starttime = false;
            this.Hide();
		}
	}

}
