/*
 * Every property reads the integer preference "Language" each time it is accessed. It returns the
 * English text when that value is 0, which is also the default when the key was never saved, and
 * the Russian text for any other value. Nothing is cached, so a new language stored in PlayerPrefs
 * shows up the next time any property is read, with no event or reload. All members are static, so
 * callers write Strings.name and need no scene object, even though the class derives from
 * MonoBehaviour.
 */
using UnityEngine;

public class Strings : MonoBehaviour 
{
	/// <summary>
	/// loading Localized string
	/// </summary>
	public static string loading
	{
		get
		{
			// GetInt with default 0 means a missing key selects English, while stored values such
			// as 1, 2 or -1 all fall through to the Russian return below.
			if(PlayerPrefs.GetInt("Language", 0) == 0)
			{
				return "Loading";
			}
			
			return "Загрузка";
		}
	}

	/// <summary>
	/// "Hold F1 for help" Localized string
	/// </summary>
	public static string help
	{
		get
		{
			if(PlayerPrefs.GetInt("Language", 0) == 0)
			{
				// The escaped quotes make the key name appear inside literal double quotes on
				// screen, for example Hold "F1" for help.
				return "Hold \"F1\" for help";
			}
			
			return "Зажмите \"F1\" для помощи";
		}
	}


	/// <summary>
	/// "Hold F1 for help\nPress Tab to open your inventory" Localized string
	/// </summary>
	public static string pauseHelp
	{
		get
		{
			if(PlayerPrefs.GetInt("Language", 0) == 0)
			{
				// The \n breaks the text into two lines where the label honours line breaks: first
				// the same text as help, then the inventory hint.
				return "Hold \"F1\" for help\nPress \"Tab\" to open your inventory";
			}
			
			return "Зажмите \"F1\" для помощи\nНажмите \"Tab\" что-бы открыть инвентарь";
		}
	}

	/// <summary>
	/// "Press Space for jump.\nJump over a barrior" Localized string
	/// </summary>
	public static string jumpHelp
	{
		get
		{
			if(PlayerPrefs.GetInt("Language", 0) == 0)
			{
				// jump_hint passes this to PlayerController.ShowHint together with 250, and
				// run_hint does the same with runHelp.
				return "Press \"Space\" for jump.\nJump over a barrior";
			}
			
			return "Нажмите \"Space\" для прыжка.\nПерепрыгните через шлагбаум";
		}
	}

	/// <summary>
	/// "Hold Shift for run" Localized string
	/// </summary>
	public static string runHelp
	{
		get
		{
			if(PlayerPrefs.GetInt("Language", 0) == 0)
			{
				return "Hold \"Shift\" for run";
			}
			
			return "Зажмите \"Shift\" для бега";
		}
	}

	/// <summary>
	/// "Inventroty full" Localized string
	/// </summary>
	public static string inventoryFull
	{
		get
		{
			if(PlayerPrefs.GetInt("Language", 0) == 0)
			{
				return "Inventory full";
			}
			
			return "Инвентарь переполнен";
		}
	}
	
	/// <summary>
	/// "New task: " Localized string
	/// </summary>
	public static string diaryTask
	{
		get
		{
			if(PlayerPrefs.GetInt("Language", 0) == 0)
			{
				// The trailing space is part of the returned text, so anything appended directly
				// after it stays separated from the colon.
				return "New task: ";
			}
			
			return "Новое задание: ";
		}
	}
	
	/// <summary>
	/// New note added Localized string
	/// </summary>
	public static string diaryEvent
	{
		get
		{
			if(PlayerPrefs.GetInt("Language", 0) == 0)
			{
				return "New note added";
			}
			
			return "Добавлена новая запись";
		}
	}
	
	public static string events
	{
		// events and tasks have no summary comment but follow the same rule: a one-word label, in
		// English only when Language is 0.
		get
		{
			if(PlayerPrefs.GetInt("Language", 0) == 0)
			{
				return "Events";
			}
			
			return "События";
		}
	}
	
	
	public static string tasks
	{
		get
		{
			if(PlayerPrefs.GetInt("Language", 0) == 0)
			{
				return "Tasks";
			}
			
			return "Задания";
		}
	}

	/// <summary>
	/// Pause label
	/// </summary>
	public static string pause
	{
		get
		{
			if(PlayerPrefs.GetInt("Language", 0) == 0)
			{
				// The upper case is part of the text itself, so both branches must keep it if
				// PAUSE and SETTINGS are to stay upper case like now.
				return "PAUSE";
			}

			return "ПАУЗА";
		}
	}

	/// <summary>
	/// Pause label
	/// </summary>
	public static string continueGame
	{
		get
		{
			if(PlayerPrefs.GetInt("Language", 0) == 0)
			{
				return "Continue";
			}
			
			return "Продолжить";
		}
	}

	/// <summary>
	/// Pause label
	/// </summary>
	public static string settings
	{
		get
		{
			if(PlayerPrefs.GetInt("Language", 0) == 0)
			{
				return "SETTINGS";
			}
			
			return "НАСТРОЙКИ";
		}
	}

	/// <summary>
	/// Pause label
	/// </summary>
	public static string exitToMenu
	{
		get
		{
			if(PlayerPrefs.GetInt("Language", 0) == 0)
			{
				return "Exit to menu";
			}
			
			return "Выйти в меню";
		}
	}

	/// <summary>
	/// Pause label
	/// </summary>
	public static string sound
	{
		get
		{
			if(PlayerPrefs.GetInt("Language", 0) == 0)
			{
				return "Sound";
			}
			
			return "Звук";
		}
	}

	
	/// <summary>
	/// Pause label
	/// </summary>
	public static string fullscreen
	{
		get
		{
			if(PlayerPrefs.GetInt("Language", 0) == 0)
			{
				return "Fullscreen";
			}
			
			return "Полный экран";
		}
	}

	/// <summary>
	/// Pause label
	/// </summary>
	public static string back
	{
		get
		{
			if(PlayerPrefs.GetInt("Language", 0) == 0)
			{
				return "Back";
			}
			
			return "Назад";
		}
	}

	/// <summary>
	/// Game over label
	/// </summary>
	public static string gameOver
	{
		get
		{
			if(PlayerPrefs.GetInt("Language", 0) == 0)
			{
				return "Game over";
			}
			
			return "Игра окончена";
		}
	}
	
	/// <summary>
	/// Last save label
	/// </summary>
	public static string lastSave
	{
		get
		{
			if(PlayerPrefs.GetInt("Language", 0) == 0)
			{
				return "Last save";
			}
			
			return "Последнее сохранение";
		}
	}

	/// <summary>
	/// Quit label
	/// </summary>
	public static string quit
	{
		get
		{
			if(PlayerPrefs.GetInt("Language", 0) == 0)
			{
				return "Quit";
			}
			
			return "Выход";
		}
	}

	/// <summary>
	/// Take all label
	/// </summary>
	public static string takeAll
	{
		get
		{
			if(PlayerPrefs.GetInt("Language", 0) == 0)
			{
				return "Take all";
			}
			
			return "Взять все";
		}
	}
	
	/// <summary>
	/// Count label
	/// </summary>
	public static string count
	{
		get
		{
			if(PlayerPrefs.GetInt("Language", 0) == 0)
			{
				return "Count";
			}
			
			return "Количество";
		}
	}
	
	/// <summary>
	/// Damage label
	/// </summary>
	public static string damage
	{
		get
		{
			if(PlayerPrefs.GetInt("Language", 0) == 0)
			{
				return "Damage";
			}
			
			return "Урон";
		}
	}
	
	/// <summary>
	/// Reliability label
	/// </summary>
	public static string reliability
	{
		get
		{
			if(PlayerPrefs.GetInt("Language", 0) == 0)
			{
				return "Reliability";
			}
			
			return "Надежность";
		}
	}
	
	/// <summary>
	/// Armor label
	/// </summary>
	public static string armor
	{
		get
		{
			if(PlayerPrefs.GetInt("Language", 0) == 0)
			{
				return "Armor";
			}
			
			return "Защита";
		}
	}
	
	/// <summary>
	/// Deprecation label
	/// </summary>
	public static string deprecation
	{
		get
		{
			if(PlayerPrefs.GetInt("Language", 0) == 0)
			{
				return "Deprecation";
			}
			
			return "Изношенность";
		}
	}
	
	/// <summary>
	/// Drop label
	/// </summary>
	public static string drop
	{
		get
		{
			if(PlayerPrefs.GetInt("Language", 0) == 0)
			{
				return "Drop";
			}
			
			return "Выбросить";
		}
	}
	
	/// <summary>
	/// Inventory label
	/// </summary>
	public static string inventory
	{
		get
		{
			if(PlayerPrefs.GetInt("Language", 0) == 0)
			{
				return "Inventory";
			}
			
			return "Инвентарь";
		}
	}
	
	/// <summary>
	/// Storage is empty label
	/// </summary>
	public static string storageEmpty
	{
		get
		{
			if(PlayerPrefs.GetInt("Language", 0) == 0)
			{
				return "Nothing useful in here";
			}
			
			return "Пусто";
		}
	}
	
	
	/// <summary>
	/// Press Tab to open inventory hint
	/// </summary>
	public static string pressTab
	{
		get
		{
			if(PlayerPrefs.GetInt("Language", 0) == 0)
			{
				// shotgunHint returns exactly the same pair of texts as this property. take_wrench
				// shows pressTab and take_shotgun shows shotgunHint, so the two hints can be
				// changed independently.
				return "Press \"Tab\" to open your inventory. Drag a new weapon in the free hand";
			}
			
			return "Нажмите \"Tab\" чтобы открыть инвентарь. Перетащите новое оружие в свободную руку";
		}
	}
	
	/// <summary>
	/// Press Tab to open inventory hint
	/// </summary>
	public static string shotgunHint
	{
		get
		{
			if(PlayerPrefs.GetInt("Language", 0) == 0)
			{
				return "Press \"Tab\" to open your inventory. Drag a new weapon in the free hand";
			}
			
			return "Нажмите \"Tab\" чтобы открыть инвентарь. Перетащите новое оружие в свободную руку";
		}
	}

	
	/// <summary>
	/// Help. Label to show previous parahraph
	/// </summary>
	public static string helpPrev
	{
		get
		{
			if(PlayerPrefs.GetInt("Language", 0) == 0)
			{
				return "Prev tip";
			}
			
			return "Пред.";
		}
	}
	
	/// <summary>
	/// Help. Label to show next parahraph
	/// </summary>
	public static string helpNext
	{
		get
		{
			if(PlayerPrefs.GetInt("Language", 0) == 0)
			{
				// helpPrev and helpNext use full words in English but abbreviations ending in a
				// period in Russian, so the Russian buttons are shorter.
				return "Next tip";
			}
			
			return "След.";
		}
	}
	
	public static string helpText_1
	{
		// helpText_1 to helpText_3 are whole help pages, and the Scheme numbers inside them refer
		// to numbered schemes outside this class. Rewording must therefore keep each number
		// attached to the same action in both languages.
		get
		{
			if(PlayerPrefs.GetInt("Language", 0) == 0)
			{
				// This is one long line with no \n, so any wrapping is left to the label that
				// displays it.
				return "Press TAB to open or close inventory. Drag medkits or food on quick cells (Scheme 1). Press 1,2,3,4 keys for quick usage. Drag item onto the red area at the bottom of the inventory screen to drop this item (Scheme 2). Also, you can drop an item, by middle mouse click. You can use an item by right mouse button click. Finally, you can read player diary and any notes, that you are found. Click by left mouse button on diary or one of this note to do that (Scheme 3).";
			}
			
			return "Нажмите TAB чтобы открыть или закрыть инвентарь. Перетаскивайте аптечки и еду в ячейки быстрого доступа (Схема 1). Нажимайте кнопки 1,2,3,4 что бы быстро использовать предмет из ячейки. Перетащите предмет на красную область чтобы выбросить его (Схема 2). Можно выбросить предмет нажатием средней кнопки мыши. Используйте предмет кликнув по нему правой кнопкой мыши. Чтобы открыть дневник, или прочитать записку, кликните по ней левой кнопкой мыши (Схема 3)";
		}
	}
	
	public static string helpText_2
	{
		get
		{
			if(PlayerPrefs.GetInt("Language", 0) == 0)
			{
				// In this page the key letters sit in single quotes inside the displayed text,
				// unlike the double quotes used in help and pauseHelp.
				return "Drag a weapon in one of the weapon cells to use it (Scheme 1 and 2). You can switch between two weapons by pressing key 'E' or by scrolling mouse wheel. Press key 'R' to reload weapon";
			}
			
			return "Перетащите оружие в одну из ячеек для оружия чтобы использовать его (Схема 1 и 2). Вы можете переключаться между двумя оружиями нажимая клавишу 'E', или с помощью колеса мыши. Для перезарядки используйте клавишу 'R'";
		}
	}
	
	public static string helpText_3
	{
		get
		{
			if(PlayerPrefs.GetInt("Language", 0) == 0)
			{
				// Here Scheme 1 and Scheme 2 name the vest and helmet cells, a different mapping
				// from the other pages, so each page's numbers stand on their own.
				return "To use an armor drag a vest in the vest cell (Scheme 1) and a helmet in the helmet cell (Scheme 2)";
			}
			
			return "Чтобы использовать броню, перетащите бронежилет в ячейку для бронежилета (Схема 1) и шлем в ячейку для шлема (Схема 2)";
		}
	}
	
	/// <summary>
	/// 1 'of' 2
	/// </summary>
	public static string of
	{
		get
		{
			if(PlayerPrefs.GetInt("Language", 0) == 0)
			{
				return "of";
			}
			
			return "из";
		}
	}

	/// <summary>
	/// Help. Closes help page on click
	/// </summary>
	public static string closeHelp
	{
		get
		{
			if(PlayerPrefs.GetInt("Language", 0) == 0)
			{
				return "Close";
			}
			
			return "Закрыть";
		}
	}
	
	/// <summary>
	/// Help window
	/// </summary>
	public static string tips
	{
		get
		{
			if(PlayerPrefs.GetInt("Language", 0) == 0)
			{
				return "Tips";
			}
			
			return "Подсказки";
		}
	}
	
	/// <summary>
	/// Weapon broken label
	/// </summary>
	public static string weaponBroken
	{
		get
		{
			// Like every property here, the language is decided at the moment of the read, so a
			// label filled once keeps the language that was active at that moment.
			if(PlayerPrefs.GetInt("Language", 0) == 0)
			{
				return "Weapon broken";
			}
			
			return "Оружие сломано";
		}
	}
}
