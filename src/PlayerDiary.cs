/*
 * Keeps two lists of diary entries, events and tasks, and draws them with IMGUI. Each entry has
 * English fields and a second title and text, chosen by the Language preference. Other code calls
 * EnableEvent, EnableTask, DisableEvent and DisableTask with an entry code to reveal, hide or mark
 * entries. Enabling an entry also starts a timed on-screen notice and plays a sound. OnGUI first
 * draws an optional note panel, then either the open diary (one tab per list, a scrolling title
 * list and a text pane) or, when the diary is closed, the notice while time stays above zero.
 * FixedUpdate counts time down and clears the notice state when it runs out.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PlayerDiary : MonoBehaviour {
	[System.Serializable]
	public class DiaryCalendar{
		public int code;
		public string title = "Нет заголовка";
		public string title_en = "No title";
		public bool first = true;
		public bool visible = true;
		[Multiline] public string text = string.Empty;
		[Multiline] public string text_en = string.Empty;
	}
	public enum DiaryType{
		events,tasks
	}
	
	public Texture2D diaryBackground;
	public Texture2D closeButton;
	public Texture2D closeButtonHov;
	public Texture2D label;
	public Texture2D label_hov;
	public Texture2D label_pressed;
	public Texture2D paper;
	public GUISkin skin;
	public AudioClip diaryClose;
	public AudioClip addEvent;
	public DiaryType type = DiaryType.events;
	private GUIStyle style,style2,closeBtn,events_tab,tasks_tab,centered_label;
	
	private Vector2 scroll1,scroll2;
	
	[HideInInspector]
	public bool opened;
	
	[SerializeField]public DiaryCalendar[] events;
	[SerializeField]public DiaryCalendar[] tasks;
	
	/// <summary>
	/// Notice countdown. EnableEvent and EnableTask set it to draw_time, and each FixedUpdate
	/// lowers it by 0.1, so 40 lasts 400 fixed steps. The notice is shown only while it is above
	/// zero.
	/// </summary>
	public float time;
	
	/// <summary>
	/// Text for the right-hand pane from the last clicked event and the last clicked task, kept
	/// separately so switching tabs brings back each pane's text.
	/// </summary>
	private string cur_event = string.Empty;
	private string cur_task = string.Empty;

	/// <summary>
	/// Notice state: EnableTask sets drawable_calendar and EnableEvent sets drawable_text, and both
	/// are cleared together when time runs out. An event and a task enabled within one countdown
	/// therefore share one notice.
	/// </summary>
	private DiaryCalendar drawable_calendar;
	private float draw_time = 40f;
	private string drawable_text = string.Empty;
	private GameObject audio_player;
	
	/// <summary>
	/// Any non-empty value makes OnGUI draw the note panel, whether or not the diary is open.
	/// </summary>
	public string note = string.Empty;
	/// <summary>
	/// Creates a child object with an AudioSource that does not play on awake; playSound reuses it
	/// for every notice sound.
	/// </summary>
	void Awake(){
		audio_player = new GameObject("DiaryAudioPlayer");
		audio_player.AddComponent<AudioSource> ();
		audio_player.GetComponent<AudioSource> ().playOnAwake = false;
		audio_player.transform.SetParent (transform);
	}
	void Start () {
		// Both lists are reversed once, so the last entry set in the inspector is drawn first.
		var cal = new List<DiaryCalendar> (events);
		cal.Reverse ();
		events = cal.ToArray ();
		cal = new List<DiaryCalendar> (tasks);
		cal.Reverse ();
		tasks = cal.ToArray ();
		// Styles are built from the skin once here. events_tab styles the events tab and tasks_tab
		// the tasks tab, and the pressed texture marks the tab that type selects.
		centered_label = new GUIStyle(skin.label);
		centered_label.alignment = TextAnchor.UpperCenter;
		centered_label.normal.textColor = Color.white;
		centered_label.fontSize = 22;
		style = new GUIStyle(skin.button);
		style2 = new GUIStyle(skin.label);
		closeBtn = new GUIStyle(style2);
		closeBtn.normal.background = closeButton;
		closeBtn.hover.background = closeButtonHov;
		closeBtn.active.background = closeButton;
		
		events_tab = new GUIStyle(style2);
		events_tab.normal.background = label;
		events_tab.hover.background = label;
		events_tab.active.background = label_hov;
		events_tab.alignment = TextAnchor.MiddleLeft;
		events_tab.contentOffset = new Vector2(8, 0);
		events_tab.normal.textColor = Color.white;
		events_tab.hover.textColor = Color.white;
		events_tab.active.textColor = Color.white;
		
		tasks_tab = new GUIStyle(style2);
		tasks_tab.normal.background = label;
		tasks_tab.hover.background = label;
		tasks_tab.active.background = label_hov;
		tasks_tab.alignment = TextAnchor.MiddleLeft;
		tasks_tab.contentOffset = new Vector2(8, 0);
		tasks_tab.normal.textColor = Color.white;
		tasks_tab.hover.textColor = Color.white;
		tasks_tab.active.textColor = Color.white;
		
		if(type == DiaryType.events){
			events_tab.normal.background = label_pressed;
			events_tab.hover.background = label_pressed;
			tasks_tab.normal.background = label;
			tasks_tab.hover.background = label_pressed;
		} else if(type == DiaryType.tasks){
			tasks_tab.normal.background = label_pressed;
			tasks_tab.hover.background = label_pressed;
			events_tab.normal.background = label;
			events_tab.hover.background = label_pressed;
		}
	}



	void FixedUpdate(){
		// Lowers time by a fixed 0.1 per physics step, whatever the step length. Once time is not
		// above zero, the notice text and entry are dropped on every step.
		if(time > 0){
			time -= 0.1f;
		} else {
			drawable_text = string.Empty;
			drawable_calendar = null;
		}
	}

	/// <summary>
	/// Starts the clip only when the shared source is idle, so a sound requested while another is
	/// playing is skipped, not queued.
	/// </summary>
	private void playSound(AudioClip sound){
		if (!audio_player.GetComponent<AudioSource> ().isPlaying) {
			audio_player.GetComponent<AudioSource> ().clip = sound;
			audio_player.GetComponent<AudioSource> ().Play ();
		}
	}
	/// <summary>
	/// Reveals the first task with code c, makes it the notice entry and restarts the countdown. An
	/// unknown code changes nothing and plays no sound.
	/// </summary>
	public void EnableTask(int c){
		foreach(DiaryCalendar ent in tasks){
			if(ent.code == c){
				ent.visible = true;
				drawable_calendar = ent;
				time = draw_time;
				playSound(addEvent);
				break;
			}
		}
	}

	/// <summary>
	/// Works like EnableTask but for events: the notice text is Strings.diaryEvent, a new line and
	/// the title in the current language, and drawable_calendar is left as it was.
	/// </summary>
	public void EnableEvent(int c){
		foreach(DiaryCalendar ent in events){
			if(ent.code == c){
				string title = ent.title;
				// Language 0, which is also the default when the preference is unset, selects the
				// English fields; any other value selects title and text.
				if(PlayerPrefs.GetInt("Language",0) == 0){
					title = ent.title_en;
				}
				ent.visible = true;
				drawable_text = Strings.diaryEvent + System.Environment.NewLine + title;
				time = draw_time;
				playSound(addEvent);
				break;
			}
		}
	}
	
	/// <summary>
	/// Clears the unread star of every task with code c without hiding it. Tasks lose the star only
	/// here, not when clicked.
	/// </summary>
	public void DisableTask(int c){
		foreach(DiaryCalendar ent in tasks){
			if(ent.code == c){
				ent.first = false;
			}
		}
	}
	
	/// <summary>
	/// Hides every event with code c; the loop does not stop at the first match, so duplicate codes
	/// are all hidden.
	/// </summary>
	public void DisableEvent(int c){
		foreach(DiaryCalendar ent in events){
			if(ent.code == c){
				ent.visible = false;
			}
		}
	}

	public void showNote(string n){
		note = n;
	}
	public void hideNote(){
		note = string.Empty;
	}

	/// <summary>
	/// Layout is centred on x, half the screen width, with the panel top at y. On a 1920×1080
	/// screen, x is 960 and y is 540 − 299 = 241. width is then 1064 − 212.8 = 851.2, blockwidth is
	/// 345.6, blockwidth2 is 360.6 and height is 558.
	/// </summary>
	void OnGUI(){
		float mwidth = 1064;
		float mheight = 598;
		
		float x = Screen.width / 2;
		float y = (float)Screen.height / 2 - mheight / 2;
		float pad = 20;
		
		
		// A depth this low draws this GUI above GUI drawn by scripts with higher depth.
		GUI.depth = -1200;
		GUI.skin = skin;
		
		if(Screen.width < mwidth)
			mwidth = Screen.width;
		if(Screen.height < mheight)
			mheight = Screen.height;

		if (!string.IsNullOrEmpty (note)) {
			float w = 400;
			float h = mheight - pad*2;

			// The note is measured with a trailing newline, which adds one line of scrollable
			// height; the paper is 400 pixels wide and centred on x.
			float max_text_height = style2.CalcHeight (new GUIContent(note + System.Environment.NewLine),w - pad-5);
			GUI.DrawTexture (new Rect(x - w/2,y + pad,w,h),paper);
			scroll2 = GUI.BeginScrollView(new Rect(x - w/2 + pad, y + pad + pad, w - pad*2, h - pad*2),scroll2,new Rect(0,0, w - pad*3, max_text_height),false,false);
			GUI.Label(new Rect(0,0, w - pad-5, max_text_height),note);
			GUI.EndScrollView();
			if(GUI.Button(new Rect(x + w/2 + 10, y + pad*2, 24, 24),string.Empty, closeBtn)){
				hideNote();
			}
		}
		//Основной виджет дневника
		if(opened){
			float width = mwidth - mwidth / 5;
			float blockwidth = width / 2 - 80;
			float blockwidth2 = blockwidth + 15;
			float height = mheight - pad*2;

			// Scroll content height allows 32 pixels per entry of the open tab: 10 entries give 320.
			float max_level = (type == DiaryType.tasks ? tasks.Length : events.Length) * 32;
		
			// Clicking a tab switches type and swaps the tab backgrounds so the chosen tab looks
			// pressed.
			if(GUI.Button(new Rect(x - width/2 - label.width / 2 + 15,y + pad + 80,110,label.height),Strings.events,events_tab)){
				events_tab.normal.background = label_pressed;
				events_tab.hover.background = label_pressed;
				tasks_tab.normal.background = label;
				type = DiaryType.events;
			}
			
			if(GUI.Button(new Rect(x - width/2 - label.width / 2 + 15,y + pad + 80 + label.height + 5,110,label.height),Strings.tasks,tasks_tab)){
				tasks_tab.normal.background = label_pressed;
				tasks_tab.hover.background = label_pressed;
				events_tab.normal.background = label;
				type = DiaryType.tasks;
			}
			
			GUI.DrawTexture(new Rect(x - width/2,y + pad,width,height),diaryBackground);
			
			if(type == DiaryType.events){
				GUI.Label(new Rect(x - blockwidth/2 - 60, y + pad * 3, 100, 40),Strings.events);
			} else if(type == DiaryType.tasks){
				GUI.Label(new Rect(x - blockwidth/2 - 60, y + pad * 3, 100, 40),Strings.tasks);
			}

			scroll1 = GUI.BeginScrollView(new Rect(new Rect(x - width/2 + pad*2 + 15,y + pad*2 + 50,blockwidth,height - pad*7 - 10)),scroll1,new Rect(0,0,blockwidth-pad*2,max_level),false,true);
			
			// A GUILayout area inside the scroll view stacks the title buttons automatically
			// within the fixed content rectangle.
			GUILayout.BeginArea(new Rect(0,0,blockwidth-40,max_level+20));
			
			if(type == DiaryType.events){
				for(int i =0;i<events.Length;i++){
					DiaryCalendar ev = events[i];
					if(ev.visible){
						string button_title = string.Empty;
						string title = ev.title;
						if(PlayerPrefs.GetInt("Language",0) == 0){
							title = ev.title_en;
						}
						// A leading star marks an entry that has not been opened yet.
						if(ev.first){
							button_title = "*" + title;
						} else {
							button_title = title;
						}
						
						// Any exception while drawing a button is discarded, so the loop goes on
						// to the remaining entries.
						try{
						if(GUILayout.Button(button_title,style)){
							string textAdd = ev.text;
							if(PlayerPrefs.GetInt("Language",0) == 0){
								textAdd = ev.text_en;
							}
							cur_event = textAdd;
							// Opening an event clears its star; the task branch below leaves the
							// star in place.
							ev.first = false;
						}
						} catch{
							
						}
					}
				} 
			} else if(type == DiaryType.tasks){
				for(int i =0;i<tasks.Length;i++){
					DiaryCalendar ev = tasks[i];
					if(ev.visible){
						string button_title = string.Empty;
						string title = ev.title;
						if(PlayerPrefs.GetInt("Language",0) == 0){
							title = ev.title_en;
						}
						if(ev.first){
							button_title = "*" + title;
						} else {
							button_title = title;
						}
						
						try{
						if(GUILayout.Button(button_title,style)){
							string textAdd = ev.text;
							if(PlayerPrefs.GetInt("Language",0) == 0){
								textAdd = ev.text_en;
							}
							cur_task = textAdd;
						}
						} catch{
							
						}
					}
				}
			}

			GUILayout.EndArea();
			
			GUI.EndScrollView();
			
			if(type == DiaryType.events){
				// The right pane uses scroll2, the same scroll offset as the note panel.
				float max_text_height = style2.CalcHeight (new GUIContent(cur_event + System.Environment.NewLine),blockwidth2 - pad*2);
				scroll2 = GUI.BeginScrollView(new Rect(x + pad, y + pad*2 + 20, blockwidth2, height - pad*5 - 10),scroll2,new Rect(0,0, blockwidth2 - pad*2, max_text_height),false,false);
				GUI.Label(new Rect(0,0, blockwidth2 - pad*2, max_text_height),cur_event);
			} else if(type == DiaryType.tasks){
				float max_text_height = style2.CalcHeight (new GUIContent(cur_task + System.Environment.NewLine),blockwidth2 - pad*2);
				scroll2 = GUI.BeginScrollView(new Rect(x + pad, y + pad*2 + 20, blockwidth2, height - pad*5 - 10),scroll2,new Rect(0,0, blockwidth2 - pad*2, max_text_height),false,false);
				GUI.Label(new Rect(0,0, blockwidth2 - pad*2, max_text_height),cur_task);
			}
			
			GUI.EndScrollView();
			
			if(GUI.Button(new Rect(x + blockwidth + 75, y + pad*2, 24, 24),string.Empty, closeBtn)){
				closeDiary();
			}
		} else {
			// The notice is drawn only while the diary is closed, the Inventory on this object is
			// closed and timeScale is above zero.
			if(!GetComponent<Inventory>().opened && Time.timeScale > 0){
				if(time > 0){
					// Notice text is drawn at 80% opacity, and the colour is reset to white
					// afterwards.
					GUI.contentColor = new Color(1,1,1,0.8f);
					string title = string.Empty;
					if(drawable_calendar != null){
						title = drawable_calendar.title;
						if(PlayerPrefs.GetInt("Language",0) == 0){
							title = drawable_calendar.title_en;
						}
					}
					// With a task entry, the notice reads Strings.diaryTask plus the task title,
					// followed by any event text after a blank line. With only an event, the event
					// text is shown alone.
					if(drawable_calendar != null){
						if(!string.IsNullOrEmpty(drawable_text))
							GUI.Label(new Rect(0,100,Screen.width,300), Strings.diaryTask + title + System.Environment.NewLine + System.Environment.NewLine + drawable_text, centered_label);
						else
							GUI.Label(new Rect(0,100,Screen.width,300), Strings.diaryTask + title, centered_label);
					} else {
						GUI.Label(new Rect(0,100,Screen.width,300), drawable_text, centered_label);
					}
					GUI.contentColor = Color.white;
				}
			}
		}
	}
	
	/// <summary>
	/// Plays the close sound through PlayClipAtPoint's temporary source, so playSound's busy check
	/// cannot block it.
	/// </summary>
	public void closeDiary(){
		AudioSource.PlayClipAtPoint (diaryClose, transform.position);
		opened = false;
	}

}
