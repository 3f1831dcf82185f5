/*
 * Shows a leaderboard panel split by tab and segment, caching one Rating array and one load time
 * per tab and segment pair. Tab and segment changes clear the panel and call LoadRating, which
 * either asks BridgePHP for fresh rows or redraws from the cache. A response arrives through
 * LoadRatingFromWWW, which stores it, stamps the time and redraws. FillRatingPanel draws up to
 * eleven rows, starting at rating_scroll, into three TextMesh columns plus flag objects. Update
 * turns mouse drag, wheel and touch movement into rating_scroll changes and redraws. The static
 * is_loading flag blocks tab and segment switches and drives a spinning indicator.
 */
using UnityEngine;

public class RatingController : MonoBehaviour
{
    public static RatingController I;

    public TextMesh r_pos;
    public TextMesh r_name;
    public TextMesh r_points;
    /// <summary>
    /// Cached rows indexed [tab, segment], five tabs by two segments; each cell stays null until
    /// its first load.
    /// </summary>
    public Rating[, ][] rating = new Rating[5, 2][];
    /// <summary>
    /// Time.time of each cell's last fill; zero is read as never loaded.
    /// </summary>
    private float[,] rating_load_time = new float[5, 2];

    private RatingTab current_tab;

    public TabItem[] tab_items;
    public Color tab_active;
    public Color tab_inactive;
	
    private bool is_init_complete;
	private RatingSegment current_segment;
    public Renderer[] segment_renderers;
    public TextMesh local_segment_textmesh;

    public Transform loading_go;
    public static bool is_loading = false;

    public TextMesh error_label;

    public GameObject flag_prefab;
    public Transform flag_container;
    private float speedFactor = 10f;
    /// <summary>
    /// Speed multiplier that FillRatingPanel picks from the row count, so short lists scroll more
    /// slowly.
    /// </summary>
    private float scroll_mult_count = 1f;

    public GameObject google_play_rating_butt;
    public GameObject game_center_rating_butt;

    public Transform scroll_point;
    public float scroll_top_pos;
    public float scroll_bottom_pos;
    float deltaY;
    /// <summary>
    /// First visible row index as a float, so small input deltas add up between frames;
    /// FillRatingPanel clamps it.
    /// </summary>
    float rating_scroll = 0f;

    public static string orange_color = "#F75C32";
    public static string orange_color_light = "#F8A48EFF";

    void Awake()
    {
        I = this;
		
        google_play_rating_butt.SetActive(false);
        game_center_rating_butt.SetActive(false);

        // The Game Center button stays hidden here on every platform; only the Google Play one can
        // be turned on.
        if (BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY)
            google_play_rating_butt.SetActive(true);
    }

    void OnEnable()
    {
        scroll_point.gameObject.SetActive(false);

        InitSegment();

        // Re-enters the current tab, which either refetches or redraws from the cache.
        ChangeTab((int)current_tab);
		
        UpdateFilterGUI();
    }

    public void InitSegment()
    {
        if (!is_init_complete)
        {
            string local_segment = BridgePHP.GetCountryNameFromID(BridgePHP.player.country_id);
            // When the lookup returns an empty string, "??" is shown and the flag stays false, so
            // the next OnEnable tries again.
            if (local_segment == string.Empty)
                local_segment = "??";
            else
                is_init_complete = true;

            if (local_segment_textmesh != null)
                local_segment_textmesh.text = local_segment;
        }
    }

    public void ChangeTab(int rating_tab_id)
    {
        // While a load is running, current_tab is not changed, so the highlight loop below keeps
        // marking the previous tab.
        if (!is_loading)
        {
            CleanRating();

            current_tab = (RatingTab)rating_tab_id;
            LoadRating(rating_tab_id, (int)current_segment);
        }

        foreach (TabItem ti in tab_items)
        {
            foreach (Transform elem in ti.transform)
			{
                if (elem.name == "bg")
                    elem.gameObject.GetComponent<Renderer>().material.color = (ti.id == (int)current_tab) ? tab_active : tab_inactive;
			}
        }
    }

	public void ChangeSegment(int segment_id)
	{
		if (!is_loading)
		{
			CleanRating();
			
			current_segment = (RatingSegment)segment_id;
			LoadRating((int)current_tab, segment_id);
		}
		
		UpdateFilterGUI();
    }
    
    private void UpdateFilterGUI()
    {
		int index = 0;
        foreach (Renderer r in segment_renderers)
        {
            Color col = Color.white;
			// The selected segment's renderer stays fully opaque and every other one drops to
			// alpha 0.2.
			if (index != (int)current_segment)
				col.a = 0.2f;
			r.material.color = col;

			if (Menu.IsGamepadAvailable())
				if (Menu.I.current_button == r.gameObject)
					Menu.I.joystick_color_1.a = Menu.I.joystick_color_2.a = col.a;
			index++;
        }
    }

    public void LoadRating(int rating_tab_id, int segment_id)
    {
        Debug.Log("+++ LoadRating");

        float last_time = rating_load_time[rating_tab_id, segment_id];
        // Example: a cell loaded at Time.time 30 and reopened at 95 is 65 seconds old, so it is
        // refetched; reopened at 80, it is drawn from the cache.
        if (rating[rating_tab_id, segment_id] == null || last_time == 0 || Time.time - last_time > 60)
        {
            // Sends the stored tab and segment, which both callers set just before calling, so
            // they match the arguments.
            BridgePHP.I.StartUser(WWW_MODE.LOAD_RATING, new object[] { (int)current_tab, (int)current_segment });
        }
        else
            FillRatingPanel();
    }

    public void LoadRatingFromWWW(int rating_tab_id, int segment_id, Rating[] rat)
    {
        if (rating_tab_id < rating.Length)
        {
            is_loading = false;

            rating[rating_tab_id, segment_id] = rat;
            rating_load_time[rating_tab_id, segment_id] = Time.time;
            // Fresh data always starts scrolled to the top.
            rating_scroll = 0;
            FillRatingPanel();
        }
    }

    private void CleanRating()
    {
        r_pos.text = r_name.text = r_points.text = string.Empty;

        error_label.text = string.Empty;

        foreach (Transform t in flag_container)
        {
            GameObject.Destroy(t.gameObject);
        }
    }

    private void FillRatingPanel()
    {   
        if (rating == null)
            return;
         
        Rating[] cur_rating = rating[(int)current_tab, (int)current_segment];

        // Returns before CleanRating runs, so with no cached rows the panel keeps what it already
        // shows.
        if (cur_rating == null || cur_rating.Length == 0)
            return;
		
        const int max_count = 11;

        // Clears the text columns and destroys every flag from the previous draw before
        // rebuilding.
        CleanRating();
		
        int len = cur_rating.Length;

        // Example: with 20 rows the scroll is held between 0 and 9, so the last page shows rows 9
        // to 19.
        rating_scroll = Mathf.Clamp(rating_scroll, 0, 
			(len > max_count) ? len - max_count : 0);
      
		// Example: 20 rows is not below 19 but is below 26, so the multiplier becomes 0.5.
		if (len < max_count + 3)
			scroll_mult_count = 0.1f;
		else if  (len < max_count + 8)
			scroll_mult_count = 0.3f;
		else if  (len < max_count + 15)
			scroll_mult_count = 0.5f;
		else if  (len < max_count + 30)
			scroll_mult_count = 0.65f;
		else
			scroll_mult_count = 1f;

        int counter = 0;
        // Starts at the integer part of the scroll value; each row is appended to the columns as a
        // newline-ended line.
        for (int i = (int)rating_scroll; i < len; i++)
        {
            counter++;

            string hilight_start = "", hilight_end = "\n";
            // Highlights the local player's row in orange; a player id of zero never matches.
            if (BridgePHP.player.id != 0 && BridgePHP.player.id == cur_rating[i].id)
            {
                hilight_start = "<color=" + orange_color + ">";
                hilight_end = "</color>\n";
            }
            string country = BridgePHP.GetCountryNameFromID(cur_rating[i].country_id);
            string name = cur_rating[i].name;
            int points = cur_rating[i].points;

            if (BridgePHP.I != null && country != string.Empty)
            {
                // Each flag sits 0.405 units below the previous one, matching the text line
                // spacing; rows without a country name get no flag.
                var flag_go = Instantiate(flag_prefab, flag_container.TransformPoint(flag_prefab.transform.position - Vector3.up * ((counter - 1) * 0.405f)), flag_prefab.transform.rotation);
                flag_go.GetComponent<Renderer>().material.mainTexture = BridgePHP.I.GetCountryTextureFromID(cur_rating[i].country_id);
                flag_go.transform.SetParent(flag_container);
            }

            r_pos.text += hilight_start + cur_rating[i].pos + hilight_end;
            r_name.text += hilight_start + name + hilight_end;
            r_points.text += hilight_start + points + hilight_end;

            // Stops after eleven rows even when more follow.
            if (counter > max_count - 1)
                break;
        }

        // Without a gamepad, the scroll marker is shown only when the list is longer than one
        // page; with a gamepad it is always hidden.
        if (!Menu.IsGamepadAvailable())
        if (len > max_count)
        {
            if (!scroll_point.gameObject.activeSelf)
                scroll_point.gameObject.SetActive(true);

            Vector3 p = scroll_point.localPosition;
            // Example: 20 rows scrolled to 4.5 gives 4.5 / 9 = 0.5, so the marker sits halfway
            // between the top and bottom positions.
            p.y = Mathf.Lerp(scroll_top_pos, scroll_bottom_pos, rating_scroll / (len - max_count));
            scroll_point.localPosition = p;
        }
        else 
        {
            if (scroll_point.gameObject.activeSelf)
                scroll_point.gameObject.SetActive(false);
        }
		else
			scroll_point.gameObject.SetActive(false);
    }

    private void Update()
    {
        // The spinner also runs while BridgePHP reports a load of its own, turning at 150 degrees
        // per second around z.
        if (is_loading || BridgePHP.is_loading)
        {
            if (!loading_go.gameObject.activeSelf)
                loading_go.gameObject.SetActive(true);

            loading_go.Rotate(Vector3.forward * -150f * Time.deltaTime);
        }
        else
        {
            if (loading_go.gameObject.activeSelf)
                loading_go.gameObject.SetActive(false);
        }

        if (!Menu.IsGamepadAvailable())
        {
            if (!Main.isTouch)
            {
                // Dragging scrolls only while the button is held and a ray from the menu camera
                // hits the raycast layers within 40 units.
                if (Input.GetMouseButton(0))
                {
                    //Handle mouse
                    if (Physics.Raycast(Menu.I.cam_menu.ScreenPointToRay(Input.mousePosition),
                40.0f, Menu.I.raycastLayers.value))
                    {
                        deltaY = 2.0f * Input.GetAxis("Mouse Y") * Main.screen_mouse_mult * scroll_mult_count;

                        rating_scroll += deltaY;
                        FillRatingPanel();
                    }
                }

                // The wheel value is subtracted, so rolling up moves toward the top; example: 0.1
                // × 20 × 0.5 scrolls one row. Values within ±0.01 are ignored.
                deltaY = Input.GetAxis("Mouse ScrollWheel") * 20f * scroll_mult_count;
                if (deltaY < -0.01f || deltaY > 0.01f)
                {
                    rating_scroll -= deltaY;
                    FillRatingPanel();
                }
            }
            else
            {
                processTouchInput();
            }
        }
    }
    private void processTouchInput()
    {
        // Only a single moving finger over the panel's raycast layers scrolls the list; the delta
        // is scaled by speedFactor, frame time and the touch multiplier.
        if (Input.touchCount != 1)           
            return;
        
        var currTouch = Input.GetTouch(0);
        
        if (currTouch.phase != TouchPhase.Moved)    
            return;

        if (!Physics.Raycast(Menu.I.cam_menu.ScreenPointToRay(currTouch.position),
40.0f, Menu.I.raycastLayers.value))
            return;

        Vector2 deltaPos = Main.FixTouchDelta(currTouch);

        deltaY = deltaPos.y * speedFactor * Time.deltaTime * Main.screen_touch_mult * scroll_mult_count;

        rating_scroll += deltaY;
        FillRatingPanel();
    }
}
