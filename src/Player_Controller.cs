/*
 * Drives one networked player: the owning client reads joystick, button and Enter-key input, moves
 * the character, fires weapons and throws items, while every copy of the player in the room
 * replays the same actions through Photon RPCs. Every weapon choice goes through WeaponSetting,
 * which sets the magazine size, fire interval and reload time and starts a reload. FixedUpdate
 * then counts down that reload, refills the magazine from the per-weapon reserve and runs
 * auto-fire for weapons 2 and 6. Only the owning client does the timers, health regeneration, fall
 * checks and death cleanup. Damage arrives through trigger contacts and ends in dead, which
 * broadcasts kill so every copy plays the death and the killer's client gets the reward.
 */
using UnityEngine;
using System.Text;

public class Player_Controller : MonoBehaviour {

    /// <summary>
    /// Assigned only on the owning client in Start, so Control and the downward push in FixedUpdate
    /// must only run on that copy.
    /// </summary>
    CharacterController cc;
    Animator ani;
    public PhotonView pv;
    public Transform hand;
    /// <summary>
    /// Replaced in Start by the transform of HandWeapon[3] whatever weapon is held; bullets and
    /// throwables are spawned relative to it.
    /// </summary>
    public Transform shotpoint;
    
    /// <summary>
    /// The owning player's network ID: taken from PhotonNetwork.player.ID on the owner and from
    /// instantiationData[0] on other copies; compared against sword owners and LastHitOwner.
    /// </summary>
    public int PID;

    /// <summary>
    /// Subtracted from Speed_Vogan in Control; any value above about 0.3 pushes the divisor under 3
    /// and it is clamped to 2.8.
    /// </summary>
    public float Speed_Vogan3;
    


    /// <summary>
    /// Divisor for joystick movement in Control: 3.3 normally, 2.5 while speedtime is running, so a
    /// smaller value gives a larger step per call.
    /// </summary>
    float Speed_Vogan = 3.3f;

    float Speed;

    /// <summary>
    /// Seconds since the last shot, which only grows while alive; during a reload the same timer is
    /// compared against Wepon_Reload_time.
    /// </summary>
    float _timespan;
    /// <summary>
    /// Cooldown shared by grenades, dynamite and traps; each throw sets it to 0.5 s and FixedUpdate
    /// counts it down on the owner.
    /// </summary>
    float _timespangrenade;
    /// <summary>
    /// Starts true, and WeaponSetting sets it again on the owner, so no shot fires until the first
    /// reload wait has finished.
    /// </summary>
    bool reload = true;
    /// <summary>
    /// Current weapon number from 1 to 11; the matching hand model is HandWeapon[Weapon - 1].
    /// </summary>
    public int Weapon = 1;
    /// <summary>
    /// Weapon to fall back to when a limited-ammo weapon runs dry; kept up to date by
    /// WeaponSetting.
    /// </summary>
    int LastWeapon = 1;
    /// <summary>
    /// Minimum seconds between shots of the current weapon.
    /// </summary>
    float Wepon_Rapid = 0.5f;
    /// <summary>
    /// Magazine size; Shoot_Count counts shots up to it and the rounds left are Wepon_Reload -
    /// Shoot_Count.
    /// </summary>
    int Wepon_Reload = 8;
    /// <summary>
    /// Seconds a reload takes before the magazine is refilled.
    /// </summary>
    float Wepon_Reload_time = 2.5f;
    float Wepon_gap = 0.8f;
    /// <summary>
    /// Reserves for weapons 3, 6, 7, 9, 10 and 11 are kept offset by GM.weaponammoen: the real
    /// reserve is the field minus that value, so a field equal to it means no spare rounds.
    /// </summary>
    public int Weapon3ammo;
    public int Weapon6ammo;
    public int Weapon7ammo;
    public int Weapon9ammo;
    public int Weapon10ammo;
    public int Weapon11ammo;
    /// <summary>
    /// Shots fired from the current magazine; reset or recomputed when a reload finishes.
    /// </summary>
    int Shoot_Count;

    /// <summary>
    /// Regeneration heals MaxHP / 10 per tick, capped at 4.
    /// </summary>
    public int MaxHP = 10;
    public int HP = 10;

    public bool Alive = true;
    /// <summary>
    /// Seconds the owner waits after death before the player object is torn down.
    /// </summary>
    public float Alivetime = 3f;
    /// <summary>
    /// ID of the last attacker as set elsewhere; -2 means nobody, and regeneration resets it to -2.
    /// </summary>
    public int LastHitOwner = -2;

    bool adload = false;
    bool adview = false;

    /// <summary>
    /// Pool of spare bullets: children of the "Bullet_Gabage" object are reused before a new bullet
    /// is instantiated, and BG is handed to SetBullet with each shot.
    /// </summary>
    Transform BG;
    /// <summary>
    /// Pool of spare Exp pop-ups, used in the same way as BG.
    /// </summary>
    Transform EG;
    /// <summary>
    /// Parent of bullets that are in flight.
    /// </summary>
    Transform BS;
    /// <summary>
    /// Transform of the "Shoot_eff" child; moved to the muzzle before its particle system plays.
    /// </summary>
    Transform PP;
    ParticleSystem PS;
    Transform PM;

    /// <summary>
    /// Declared on this class, so it hides the inherited Object.name; assigning it does not rename
    /// the GameObject, and mydead reads it through a Player_Controller reference.
    /// </summary>
    public string name = "none";

    /// <summary>
    /// Overwritten in Start with HandWeapon.Length.
    /// </summary>
    int weaponcount = 11;

    public GameManager GM;

    /// <summary>
    /// One model per weapon, filled in Start from the children of hand in order.
    /// </summary>
    public  GameObject[] HandWeapon;

    public int score;

    /// <summary>
    /// True while an auto weapon (2 or 6) keeps firing; set and cleared on every copy through
    /// ShootRPC_Auto and ShootRPC_Reloaded.
    /// </summary>
    bool autoshoot;
    /// <summary>
    /// Player ID put into each auto-fire shot.
    /// </summary>
    int autoshootowner;

    public TextMesh NamePan;

    /// <summary>
    /// Seconds left of the changed movement speed; while above zero Speed_Vogan is 2.5.
    /// </summary>
    public float speedtime;

    AudioSource AS;

    public bool AI;

    /// <summary>
    /// Countdown to the next regeneration tick; taking damage sets it to 12 s, which holds off
    /// healing.
    /// </summary>
    public float hptime;

    /// <summary>
    /// Throwable counts; a throw needs a count above zero, the player alive and the shared cooldown
    /// run out.
    /// </summary>
    public int GrenadeCount = 0;
    public int DynamiteCount = 0;
    public int TrapCount = 0;
    //----
    void Awake()
    {
        // Runs on every copy before Start, so health is full before any network data is read.
        Alive = true;
        MaxHP = 10;
        HP = 10;
    }

    void Start()
    {
        // These scene objects are looked up by name and must exist when the player spawns.
        PM = GameObject.Find("PlayerManager").transform;
        transform.parent = PM;
        weaponcount = HandWeapon.Length;
        pv = GetComponent<PhotonView>();
        BG= GameObject.Find("Bullet_Gabage").transform;
        EG = GameObject.Find("ExpG").transform;
        BS = GameObject.Find("Bullets").transform;
        GM = GameObject.Find("GameManager").GetComponent<GameManager>();
        // Every reserve starts exactly at the baseline, so each weapon begins with zero spare
        // rounds.
        Weapon3ammo = GM.weaponammoen;
        Weapon6ammo = GM.weaponammoen;
        Weapon7ammo = GM.weaponammoen;
        Weapon9ammo = GM.weaponammoen;
        Weapon10ammo  = GM.weaponammoen;
        Weapon11ammo = GM.weaponammoen;
        PP = transform.FindChild("Shoot_eff");
        PS = PP.GetComponent<ParticleSystem>();
        ani = GetComponent<Animator>();
        AS = GetComponent<AudioSource>();


        // Takes the first weaponcount children of hand, so hand needs at least as many children as
        // HandWeapon has entries, in weapon order.
        for (int i = 0; i < weaponcount; i++)
        {
            HandWeapon[i]=hand.GetChild(i).gameObject;
            HandWeapon[i].SetActive(false);
        }
        // Needs at least four hand models; every weapon fires from this one transform.
        shotpoint = HandWeapon[3].transform;

        if (pv.isMine)
        {
            // A weapon type carried over through PlayerPrefs; 99, which is also the default, means
            // none.
            int weaponType = PlayerPrefs.GetInt("TAT",99);
            if (weaponType != 99)
            {
                if (weaponType == 3)
                {
                    // Adds the stored TAA value minus 1010 to the matching reserve; only weapons
                    // 3, 6, 7, 9, 10 and 11 are handled.
                    Weapon3ammo += PlayerPrefs.GetInt("TAA", 0) - 1010;
                }
                else if (weaponType == 6)
                {
                    Weapon6ammo += PlayerPrefs.GetInt("TAA", 0) - 1010;
                }
                else if (weaponType == 7)
                {
                    Weapon7ammo += PlayerPrefs.GetInt("TAA", 0) - 1010;
                }
                else if (weaponType == 9)
                {
                    Weapon9ammo += PlayerPrefs.GetInt("TAA", 0) - 1010;
                }
                else if (weaponType == 10)
                {
                    Weapon10ammo += PlayerPrefs.GetInt("TAA", 0) - 1010;
                }
                else if (weaponType == 11)
                {
                    Weapon11ammo += PlayerPrefs.GetInt("TAA", 0) - 1010;
                }
            }

            // Both keys are reset at once, so a carried-over reserve is applied a single time.
            PlayerPrefs.SetInt("TAT", 99);
            PlayerPrefs.SetInt("TAA", 0);


            // The owner gets a wider collider radius than other copies, which also get a raised
            // centre.
            GetComponent<CharacterController>().radius = 1f;

            cc = GetComponent<CharacterController>();

            // Registers this copy as the local player on GameManager and the joystick, which then
            // call Control, Shoot and the throw methods.
            GM.PC = this;

            GM.MyID = PhotonNetwork.player.ID;

            PID = PhotonNetwork.player.ID;


           GameObject.Find("JoyStick_Connecter").GetComponent<JoystickConnecter>().PC = this;

            // instantiationData layout: [0] player ID, [1] display name, [2] and [3] skin
            // arguments, [4] starting weapon for other copies.
            name = (string)pv.instantiationData[1];

            NamePan.text = (string)pv.instantiationData[1];

            // Broadcasts GM.Score so every copy shows the owner's current score.
            _scoreup();

         

            // Sent to all copies including this one, so every copy runs WeaponSetting with the
            // handgun and the owner starts its first reload wait.
            WeaponSend(GameManager.Weapon_Handgun);

            Camera.main.GetComponent<Follow_Camera>().Target = transform;

            // The throwable HUD entries start switched off, matching counts of zero.
            ViewManager.VM.inTrap(false);
            ViewManager.VM.inGrenade(false);
            ViewManager.VM.inDynamite(false);
        }
        else
        {
          
            GetComponent<CharacterController>().radius = 0.65f;
            GetComponent<CharacterController>().center = new Vector3(0, 2f, 0.2f);

            PID = (int)pv.instantiationData[0];
            name = (string)pv.instantiationData[1];
            NamePan.text = (string)pv.instantiationData[1];

            // Other copies apply the spawn weapon directly, without an RPC.
            WeaponSetting((int)pv.instantiationData[4]);

            // Other copies always play the running animation; only the owner switches it to idle
            // through Controld.
            ani.SetFloat("Speed_f", 1f);

        }

        GetComponent<SkinManager>().Setting((int)pv.instantiationData[2], (int)pv.instantiationData[3]);

        // One second after spawn, swordpan reconciles the animator with Weapon.
        Invoke("swordpan", 1f);
    }

    void swordpan()
    {
        // If the animator already shows the sword pose (WeaponType_int 2) but Weapon is something
        // else, applies the sword on this copy only.
        if (ani.GetInteger("WeaponType_int") == 2 && Weapon != 8)
        {
            WeaponSetting(8);
        }
    }

    public void WeaponSend(int w)
    {
        // Goes through the RPC so every copy, this one included, runs the same WeaponSetting.
        pv.RPC("WeaponSetting", PhotonTargets.All, w);
    }

   
    /// <summary>
    /// Shows only model j and hides the rest; WeaponSetting passes the weapon number minus one.
    /// </summary>
    void WeaponChange(int j)
    {
        for (int i = 0; i < weaponcount; i++)
        {
            if (i == j)
            {
                HandWeapon[i].SetActive(true);
            }
            else HandWeapon[i].SetActive(false);
        }
    }

    /// <summary>
    /// Rewrites the HUD ammo text as "rounds left/spare reserve" for the limited-ammo weapons; any
    /// other number leaves the text as it is.
    /// </summary>
    public void GunReText(int i)
    {
        if (i == 3)
        {
            StringBuilder _text = new StringBuilder();

            _text.Append(Wepon_Reload-Shoot_Count);
            _text.Append("/");
            _text.Append(Weapon3ammo - GM.weaponammoen);
            GM.AmmoText.text = _text.ToString();
        }
        else if (i == 6)
        {
            StringBuilder _text = new StringBuilder();

            _text.Append(Wepon_Reload - Shoot_Count);
            _text.Append("/");
            _text.Append(Weapon6ammo - GM.weaponammoen);
            GM.AmmoText.text = _text.ToString();
        }
        else if (i == 7)
        {
            StringBuilder _text = new StringBuilder();

            _text.Append(Wepon_Reload - Shoot_Count);
            _text.Append("/");
            _text.Append(Weapon7ammo - GM.weaponammoen);
            GM.AmmoText.text = _text.ToString();
        }
        else if (i == 9)
        {
            StringBuilder _text = new StringBuilder();

            _text.Append(Wepon_Reload - Shoot_Count);
            _text.Append("/");
            _text.Append(Weapon9ammo - GM.weaponammoen);
            GM.AmmoText.text = _text.ToString();
        }
        else if (i == 10)
        {
            StringBuilder _text = new StringBuilder();

            _text.Append(Wepon_Reload - Shoot_Count);
            _text.Append("/");
            _text.Append(Weapon10ammo - GM.weaponammoen);
            GM.AmmoText.text = _text.ToString();
        }
        else if (i == 11)
        {
            StringBuilder _text = new StringBuilder();

            _text.Append(Wepon_Reload - Shoot_Count);
            _text.Append("/");
            _text.Append(Weapon11ammo - GM.weaponammoen);
            GM.AmmoText.text = _text.ToString();
        }
    }

    /// <summary>
    /// Runs on every copy for shot timing, auto-fire and reload; everything after the isMine check
    /// is owner-only.
    /// </summary>
    void FixedUpdate()
    {
        if (pv == null)
        {
            return;
        }
        // The shot timer stops while dead, so reloads and auto-fire freeze too.
        if(Alive)
          _timespan += Time.fixedDeltaTime;
        // Clears the shooting animation 0.3 s after the last shot.
        if (_timespan > 0.3f)
        {
            ani.SetBool("Shoot_b", false);
        }
        // Auto-fire for weapon 2: every copy fires on its own timer while autoshoot is set,
        // instead of receiving one RPC per bullet.
        if (Weapon == 2 && autoshoot&&_timespan >= Wepon_Rapid && reload == false)
        {
            _timespan = 0f;
            // Only weapon and owner are sent, so ShootRPC places the bullet from this copy's own
            // transform.
            object[] o = { Weapon, autoshootowner };
            if (pv.isMine)
            {
                // Only the owner counts these shots, so only the owner reaches the magazine-empty
                // step; other copies stop when its ShootRPC_Reloaded arrives.
                Shoot_Count++;
                GM.AmmoText.text = (Wepon_Reload- Shoot_Count).ToString();
            }
            ShootRPC(o);
            if (Shoot_Count >= Wepon_Reload)
            {
                pv.RPC("ShootRPC_Reloaded", PhotonTargets.All);
                ani.SetBool("Reload_b", true);
                reload = true;
            }
        }
      else if (Weapon == 6 && autoshoot && _timespan >= Wepon_Rapid && reload == false)
        {
            // For weapon 6 every copy counts shots, but only the owner decides on stopping,
            // switching weapon or reloading.
            Shoot_Count++;

            _timespan = 0f;
            object[] o = { Weapon, autoshootowner };
            ShootRPC(o);
           
            if (pv.isMine)
            {
                StringBuilder _text = new StringBuilder();

                _text.Append(Wepon_Reload - Shoot_Count);
                _text.Append("/");
                _text.Append(Weapon6ammo - GM.weaponammoen);
                GM.AmmoText.text = _text.ToString();
                if (Shoot_Count >= Wepon_Reload)
                {
                    autoshoot = false;
                    pv.RPC("ShootRPC_Reloaded", PhotonTargets.All);

                    // With no spare rounds left the owner switches back to LastWeapon through the
                    // weapon UI and tells the other copies; otherwise a normal reload starts.
                    if (Weapon6ammo <= GM.weaponammoen)
                    {
                        GM.WS.OnClicked(LastWeapon);
                        pv.RPC("WeaponSetting", PhotonTargets.Others, LastWeapon);
                    }
                    else {
                        ani.SetBool("Reload_b", true);
                        reload = true;
                    }
                }
            }
        }
        else if (reload)
        {

            // The reload ends once the timer passes the reload time; until then the waiting sound
            // is restarted whenever it stops.
            if (_timespan > Wepon_Reload_time)
            {
                
                ani.SetBool("Reload_b", false);

                // Setting the timer to the fire interval lets the first shot after a reload go out
                // at once.
                _timespan = Wepon_Rapid;
                reload = false;
                if (pv.isMine)
                {
                    // Unlimited weapons simply get a full magazine.
                    if (Weapon == 1 || Weapon == 2 || Weapon == 4 || Weapon == 5)
                    {
                        Shoot_Count = 0;
                        GM.AmmoText.text = (Wepon_Reload - Shoot_Count).ToString();
                    }
                    else if (Weapon == 3)
                    {
                        // Refills from the reserve. With a magazine of 3 and 7 spare rounds,
                        // _reserve is 4, the magazine is full and the HUD shows "3/4"; with 2
                        // spare rounds, _reserve is -1, the next branch loads only 2 and the HUD
                        // shows "2/0".
                        int _reserve = Weapon3ammo - GM.weaponammoen - Wepon_Reload;

                        if (_reserve >= 0)
                        {
                            Shoot_Count = 0;
                            Weapon3ammo = _reserve + GM.weaponammoen;

                        }
                        else
                        {
                            // A partial load: the empty slots stay counted as fired shots and the
                            // reserve drops to zero.
                            Shoot_Count = Wepon_Reload - (Weapon3ammo - GM.weaponammoen);

                            Weapon3ammo = GM.weaponammoen;
                        }

                        StringBuilder _text = new StringBuilder();

                        _text.Append(Wepon_Reload - Shoot_Count);
                        _text.Append("/");
                        _text.Append(Weapon3ammo - GM.weaponammoen);
                        GM.AmmoText.text = _text.ToString();
                    }
                    else if (Weapon == 6)
                    {
                        int _reserve = Weapon6ammo - GM.weaponammoen - Wepon_Reload;

                        if (_reserve >= 0)
                        {
                            Shoot_Count = 0;
                            Weapon6ammo = _reserve + GM.weaponammoen;

                        }
                        else
                        {
                            Shoot_Count = Wepon_Reload - (Weapon6ammo - GM.weaponammoen);

                            Weapon6ammo = GM.weaponammoen;
                        }

                        StringBuilder _text = new StringBuilder();

                        _text.Append(Wepon_Reload - Shoot_Count);
                        _text.Append("/");
                        _text.Append(Weapon6ammo - GM.weaponammoen);
                        GM.AmmoText.text = _text.ToString();
                    }
                    else if (Weapon == 7)
                    {
                        int _reserve = Weapon7ammo - GM.weaponammoen - Wepon_Reload;

                        if (_reserve >= 0)
                        {
                            Shoot_Count = 0;
                            Weapon7ammo = _reserve + GM.weaponammoen;

                        }
                        else
                        {
                            Shoot_Count = Wepon_Reload - (Weapon7ammo - GM.weaponammoen);

                            Weapon7ammo = GM.weaponammoen;
                        }

                        StringBuilder _text = new StringBuilder();

                        _text.Append(Wepon_Reload - Shoot_Count);
                        _text.Append("/");
                        _text.Append(Weapon7ammo - GM.weaponammoen);
                        GM.AmmoText.text = _text.ToString();
                    }
                    else if (Weapon == 9)
                    {
                        int _reserve = Weapon9ammo - GM.weaponammoen - Wepon_Reload;

                        if (_reserve >= 0)
                        {
                            Shoot_Count = 0;
                            Weapon9ammo = _reserve + GM.weaponammoen;

                        }
                        else
                        {
                            Shoot_Count = Wepon_Reload - (Weapon9ammo - GM.weaponammoen);

                            Weapon9ammo = GM.weaponammoen;
                        }

                        StringBuilder _text = new StringBuilder();

                        _text.Append(Wepon_Reload - Shoot_Count);
                        _text.Append("/");
                        _text.Append(Weapon9ammo - GM.weaponammoen);
                        GM.AmmoText.text = _text.ToString();
                    }
                    else if (Weapon == 10)
                    {
                        int _reserve = Weapon10ammo - GM.weaponammoen - Wepon_Reload;

                        if (_reserve >= 0)
                        {
                            Shoot_Count = 0;
                            Weapon10ammo = _reserve + GM.weaponammoen;

                        }
                        else
                        {
                            Shoot_Count = Wepon_Reload - (Weapon10ammo - GM.weaponammoen);

                            Weapon10ammo = GM.weaponammoen;
                        }

                        StringBuilder _text = new StringBuilder();

                        _text.Append(Wepon_Reload - Shoot_Count);
                        _text.Append("/");
                        _text.Append(Weapon10ammo - GM.weaponammoen);
                        GM.AmmoText.text = _text.ToString();
                    }
                    else if (Weapon == 11)
                    {
                        int _reserve = Weapon11ammo - GM.weaponammoen - Wepon_Reload;

                        if (_reserve >= 0)
                        {
                            Shoot_Count = 0;
                            Weapon11ammo = _reserve + GM.weaponammoen;

                        }
                        else
                        {
                            Shoot_Count = Wepon_Reload - (Weapon11ammo - GM.weaponammoen);

                            Weapon11ammo = GM.weaponammoen;
                        }

                        StringBuilder _text = new StringBuilder();

                        _text.Append(Wepon_Reload - Shoot_Count);
                        _text.Append("/");
                        _text.Append(Weapon11ammo - GM.weaponammoen);
                        GM.AmmoText.text = _text.ToString();
                    }
                }

                // The finished-reload sound plays on every copy.
                AS.clip = SoundManager.SM.Reload2;
                AS.Play();
            }else if(!AS.isPlaying)
            {
                AS.clip = SoundManager.SM.Reload1;
                AS.Play();
            }
        }

        // Everything below runs only on the owning client.
        if (!pv.isMine)
        {
            return;
        }

        if (_timespangrenade > 0f)
        {
            _timespangrenade -= Time.fixedDeltaTime;
        }

        // When GM.killtime runs out the multi-kill streak counter is reset.
        if (GM.killtime > 0f)
        {
            GM.killtime -=Time.fixedDeltaTime;
        }
        else { GM.killcount = 0;  }

        // Regeneration: with MaxHP 10 the tick heals 1 and the next comes after 6 s; with MaxHP 45
        // the heal is capped at 4 and the gap is 9 s.
        if (hptime <= 0.0)
        {
            LastHitOwner = -2;
            int _heal = MaxHP / 10;
            if(_heal>4)
            {
                _heal = 4;
            }
            GM.HPHitp(_heal);

            hptime = 5f+_heal;
        }
        else
        {
            hptime -= Time.fixedDeltaTime;
        }

        // Keeps Speed_Vogan at 2.5 while speedtime lasts and puts it back to 3.3 afterwards.
        if(speedtime>0f)
        {
            speedtime -= Time.fixedDeltaTime;
            
            if(Speed_Vogan !=2.5f)
            {
                Speed_Vogan = 2.5f;
            }
        }
        else if(Speed_Vogan !=3.3f)
        {
            Speed_Vogan = 3.3f;
        }


        // A small constant downward move each step keeps the character pressed to the ground.
        cc.Move(new Vector3(0f, -0.1f, 0f));

        if (Alive)
        {
            // Falling below y = -5 kills the player without a kill RPC, so no one is credited.
            if (transform.position.y < -5f)
            {
                Alive = false;
                AS.clip = SoundManager.SM.Dead;
                AS.Play();

                ani.SetBool("Death_b", true);


                GM.AlretText.GetComponent<AlertText>().setText("Death from a fall", 2, 3f);

                // Resets the owner's network score to zero on death.
                PhotonNetwork.player.SetScore(0);
            }
        }


        // After death the owner counts down Alivetime, then resets the game state, opens the menu
        // and destroys the networked player object; the return also stops any further input.
        if (!Alive)
        {
            Alivetime -= Time.fixedDeltaTime;

            if (Alivetime <= 0f)
            {
                GM.Reset();

                ViewManager.VM.inMenu();

                PhotonNetwork.Destroy(gameObject);
            }            
            return;                                 
        }

        // The Enter key fires like the shoot button while no reload is running.
        if (!reload && Input.GetKey(KeyCode.Return))
        {
            Shoot();
        }
    }

    public void _scoreup()
    {
        // Sends GameManager's score to every copy.
        pv.RPC("scoreup", PhotonTargets.All, GM.Score);
    }

    [PunRPC]
    void scoreup(int s)
    {
        // Overwrites rather than adds to the score.
        score = s;
    }


    /// <summary>
    /// Weapon change, run on every copy: updates LastWeapon, returns unspent rounds to the old
    /// weapon's reserve, then sets the new weapon's stats and model.
    /// </summary>
    [PunRPC]
    void WeaponSetting(int weapon)
    {
        // Resets the shot timer, which also restarts any reload timing.
        _timespan = 0f;
        // Re-selecting the current fallback weapon needs a new fallback: for unlimited weapons (1,
        // 2, 4, 5, 8) it becomes the weapon being left, for the others the handgun. Example:
        // holding 3 with LastWeapon 1 and switching to 1 makes LastWeapon 3.
        if (LastWeapon == weapon)
        {
            if (weapon == 1 || weapon == 2 || weapon == 4 || weapon==5 || weapon==8)
            {
                LastWeapon = Weapon;
            }
            else
            {
                LastWeapon = GameManager.Weapon_Handgun;
            }
        }
        else
        {
            LastWeapon = Weapon;
        }
      
        // This runs before Weapon and Wepon_Reload are overwritten, so the refund uses the old
        // weapon's magazine. Example: weapon 9 (magazine 20) after 5 shots gives 15 rounds back to
        // Weapon9ammo.
        if(pv!=null&&pv.isMine)
        {
            GM.AmmoText.text = "0";

            int _leftShot = Wepon_Reload - Shoot_Count;


            // No refund while reloading, since those rounds have not been loaded yet.
            if (_leftShot > 0 && (reload==false))
            {
                if(Weapon==3)
                {
                    Weapon3ammo += _leftShot;
                 
                }
                else if(Weapon==6) { Weapon6ammo += _leftShot; }
                else if(Weapon==7) { Weapon7ammo += _leftShot; }
                else if(Weapon==9) { Weapon9ammo += _leftShot; }
                else if(Weapon==10) { Weapon10ammo += _leftShot; }
                else if(Weapon==11) { Weapon11ammo += _leftShot; }
            }
        }

    
        // Each branch shows model weapon - 1 and sets the fire interval, magazine size, reload
        // time and Wepon_gap; limited-ammo weapons show "0/reserve" until the reload fills the
        // magazine.
        if (weapon == 1)
        {
            WeaponChange(0);
            Weapon = 1;
            Wepon_Rapid = 0.5f;
            Wepon_Reload = 8;
            Wepon_Reload_time = 2.5f;
            Wepon_gap = 0.8f;


            if (pv!=null&&pv.isMine)
            {
                GM.AmmoText.text = "0";
            }
        }
        else if (weapon == 2)
        {
            WeaponChange(1);
            Weapon = 2;
            Wepon_Rapid = 0.2f;
            Wepon_Reload = 20;
            Wepon_Reload_time = 3.2f;
            Wepon_gap = 1f;

            if (pv!=null&&pv.isMine)
            {
                GM.AmmoText.text = "0";
            }
        }else if (weapon == 3)
        {
            WeaponChange(2);
            Weapon = 3;
            Wepon_Rapid = 1f;
            Wepon_Reload = 3;
            Wepon_Reload_time = 2.5f;
            Wepon_gap = 1.2f;

            if (pv!=null&&pv.isMine)
            {
                StringBuilder _text = new StringBuilder();

                _text.Append("0");
                _text.Append("/");
                _text.Append(Weapon3ammo - GM.weaponammoen);
                GM.AmmoText.text = _text.ToString();
            }
        }
        else if (weapon == 4)
        {
            WeaponChange(3);
            Weapon = 4;
            Wepon_Rapid = 0.35f;
            Wepon_Reload = 18;
            Wepon_Reload_time = 3.5f;
            Wepon_gap = 1.3f;

            if (pv!=null&&pv.isMine)
            {
                GM.AmmoText.text = "0";
            }
        }
        else if (weapon == 5)
        {
            WeaponChange(4);
            Weapon = 5;
            Wepon_Rapid = 1.5f;
            Wepon_Reload = 2;
            Wepon_Reload_time = 3f;
            Wepon_gap = 1.3f;

            if (pv != null && pv.isMine)
            {
                GM.AmmoText.text = "0";

            }
        }
        else if (weapon == 6)
        {
            WeaponChange(5);
            Weapon = 6;
            Wepon_Rapid = 0.08f;
            Wepon_Reload = 80;
            Wepon_Reload_time = 5f;
            Wepon_gap = 1.4f;

            if (pv != null && pv.isMine)
            {
                StringBuilder _text = new StringBuilder();

                _text.Append("0");
                _text.Append("/");
                _text.Append(Weapon6ammo - GM.weaponammoen);
                GM.AmmoText.text = _text.ToString();
            }
        }
        else if (weapon == 7)
        {
            WeaponChange(6);
            Weapon = 7;
            Wepon_Rapid = 2f;
            Wepon_Reload = 1;
            Wepon_Reload_time = 2.25f;
            Wepon_gap = 2f;

            if (pv != null && pv.isMine)
            {
                StringBuilder _text = new StringBuilder();

                _text.Append("0");
                _text.Append("/");
                _text.Append(Weapon7ammo - GM.weaponammoen);
                GM.AmmoText.text = _text.ToString();
            }
        }
        else if (weapon == 8)
        {
            // The sword has no magazine and no reload time, so the reload set for the owner below
            // ends on the next physics step.
            WeaponChange(7);
            Weapon = 8;
            Wepon_Rapid = 1f;
            Wepon_Reload = 0;
            Wepon_Reload_time = 0f;
            Wepon_gap = 2f;
            reload = false;

            if (pv != null && pv.isMine)
            {
                GM.AmmoText.text = "Sword";
            }
        }
        else if (weapon == 9)
        {
            WeaponChange(8);
            Weapon = 9;
            Wepon_Rapid = 0.45f;
            Wepon_Reload = 20;
            Wepon_Reload_time = 2.5f;
            Wepon_gap = 2f;

            if (pv != null && pv.isMine)
            {
                StringBuilder _text = new StringBuilder();

                _text.Append("0");
                _text.Append("/");
                _text.Append(Weapon9ammo - GM.weaponammoen);
                GM.AmmoText.text = _text.ToString();
            }
        }
        else if (weapon == 10)
        {
            WeaponChange(9);
            Weapon = 10;
            Wepon_Rapid = 1f;
            Wepon_Reload = 3;
            Wepon_Reload_time = 2.2f;
            Wepon_gap = 2f;

            if (pv != null && pv.isMine)
            {
                StringBuilder _text = new StringBuilder();

                _text.Append("0");
                _text.Append("/");
                _text.Append(Weapon10ammo - GM.weaponammoen);
                GM.AmmoText.text = _text.ToString();
            }
        }
        else if (weapon == 11)
        {
            WeaponChange(10);
            Weapon = 11;
            Wepon_Rapid = 0.7f;
            Wepon_Reload = 5;
            Wepon_Reload_time = 2.5f;
            Wepon_gap = 2f;

            if (pv != null && pv.isMine)
            {
                StringBuilder _text = new StringBuilder();

                _text.Append("0");
                _text.Append("/");
                _text.Append(Weapon11ammo - GM.weaponammoen);
                GM.AmmoText.text = _text.ToString();
            }
        }

        // Weapons 5 and 10 set Follow_Camera's vogan to 35, all others to 30.
        if (pv != null && pv.isMine)
        {
            if (Weapon == 5||Weapon==10)
            {
                Camera.main.GetComponent<Follow_Camera>().vogan = 35f;
            }
            else
            {
                Camera.main.GetComponent<Follow_Camera>().vogan = 30f;
            }
            // Every weapon change on the owner starts a reload, which is how the new magazine gets
            // filled.
            reload = true;
        }

        // Exceptions from the animator calls are caught and ignored, so the weapon stats set above
        // stay in place.
        try
        {
            if (weapon == 8)
            {
                ani.SetInteger("WeaponType_int", 2);
            }
            else
            {
                ani.SetInteger("WeaponType_int", 1);
                ani.SetBool("Shoot_c", false);
            }
        }
        catch (System.Exception) { }
    }

    /// <summary>
    /// Joystick movement, owner only. Example: input (1, 0) with Speed_Vogan3 at 0 moves 1/3.3 ≈
    /// 0.30 units; while speedtime runs the divisor 2.5 is clamped up to 2.8 and the step is ≈
    /// 0.36.
    /// </summary>
    public void Control(Vector2 move)
    {
      
        if (!Alive)
        {
            return;
        }

        float _speed = Speed_Vogan - Speed_Vogan3;

        if(_speed<3f)
        {
            _speed = 2.8f;
        }

        cc.Move(new Vector3(move.x / _speed, 0, move.y / _speed));

        // Turns the player to face the input direction on the horizontal plane.
        transform.LookAt(new Vector3(transform.position.x + move.x, transform.position.y, transform.position.z + move.y));

       ani.SetFloat("Speed_f", 1f);
    }

    /// <summary>
    /// Called when the joystick is released; switches the owner's animation to idle.
    /// </summary>
    public void Controld()
    {
        if (!Alive)
        {
            return;
        }
        
         ani.SetFloat("Speed_f", 0f);
    }

    /// <summary>
    /// Shoot input on the owner; the actual firing happens in ShootRPC on every copy.
    /// </summary>
    public void Shoot()
    {
        if (!Alive)
        {
            return;
        }
        if (reload)
        {
            return;
        }
        // The sword only swings while the Shoot_c animation flag is clear; the RPC with weapon 8
        // just sets that flag.
        if (Weapon == 8)
        {
            if (!ani.GetBool("Shoot_c"))
            {
                SoundManager.SM.PlayAudio(SoundManager.SM.sword, 1f);
                // Payload: weapon, owner ID (0 for the sword), spawn position and rotation; the
                // position is the muzzle point plus forward, multiplied by the shotpoint's scale.
                object[] o = { Weapon, 0,((shotpoint.position + transform.forward) * shotpoint.transform.localScale.x),transform.rotation};
                pv.RPC("ShootRPC", PhotonTargets.All, o);
            }
            return;
        }
        else if (Weapon == 3)
        {
            // Shots are limited to one per Wepon_Rapid seconds; the magazine check below runs on
            // every call.
            if (_timespan >= Wepon_Rapid)
            {
                Shoot_Count++;
                _timespan = 0f;
                object[] o = { Weapon, PhotonNetwork.player.ID, ((shotpoint.position + transform.forward) * shotpoint.transform.localScale.x), transform.rotation };
                pv.RPC("ShootRPC", PhotonTargets.All, o);
            }
            // When the magazine is empty and the reserve is spent, the owner falls back to
            // LastWeapon through the weapon UI and tells the other copies, and a reload is still
            // flagged.
            if (Shoot_Count >= Wepon_Reload)
            {
                if (Weapon3ammo <= GM.weaponammoen)
                {
                    GM.WS.OnClicked(LastWeapon);
                    pv.RPC("WeaponSetting", PhotonTargets.Others, LastWeapon);
                }
                ani.SetBool("Reload_b", true);
                reload = true;
            }
        }
        else if (Weapon == 7)
        {
            if (_timespan >= Wepon_Rapid)
            {
                Shoot_Count++;
                _timespan = 0f;
                object[] o = { Weapon, PhotonNetwork.player.ID, ((shotpoint.position + transform.forward) * shotpoint.transform.localScale.x), transform.rotation };
                pv.RPC("ShootRPC", PhotonTargets.All, o);
            }
            if (Shoot_Count >= Wepon_Reload)
            {
                if (Weapon7ammo <= GM.weaponammoen)
                {
                    GM.WS.OnClicked(LastWeapon);
                    pv.RPC("WeaponSetting", PhotonTargets.Others, LastWeapon);
                }
                ani.SetBool("Reload_b", true);
                reload = true;
            }
        }
        else if (Weapon == 9)
        {
            if (_timespan >= Wepon_Rapid)
            {
                Shoot_Count++;
                _timespan = 0f;
                object[] o = { Weapon, PhotonNetwork.player.ID, ((shotpoint.position + transform.forward) * shotpoint.transform.localScale.x), transform.rotation };
                pv.RPC("ShootRPC", PhotonTargets.All, o);
            }
            if (Shoot_Count >= Wepon_Reload)
            {
                if (Weapon9ammo <= GM.weaponammoen)
                {
                    GM.WS.OnClicked(LastWeapon);
                    pv.RPC("WeaponSetting", PhotonTargets.Others, LastWeapon);
                }
                ani.SetBool("Reload_b", true);
                reload = true;
            }
        }
        else if (Weapon == 10)
        {
            if (_timespan >= Wepon_Rapid)
            {
                Shoot_Count++;
                _timespan = 0f;
                object[] o = { Weapon, PhotonNetwork.player.ID, ((shotpoint.position + transform.forward) * shotpoint.transform.localScale.x), transform.rotation };
                pv.RPC("ShootRPC", PhotonTargets.All, o);
            }
            if (Shoot_Count >= Wepon_Reload)
            {
                if (Weapon10ammo <= GM.weaponammoen)
                {
                    GM.WS.OnClicked(LastWeapon);
                    pv.RPC("WeaponSetting", PhotonTargets.Others, LastWeapon);
                }
                ani.SetBool("Reload_b", true);
                reload = true;
            }
        }
        else if (Weapon == 11)
        {
            if (_timespan >= Wepon_Rapid)
            {
                Shoot_Count++;
                _timespan = 0f;
                object[] o = { Weapon, PhotonNetwork.player.ID, ((shotpoint.position + transform.forward) * shotpoint.transform.localScale.x), transform.rotation };
                pv.RPC("ShootRPC", PhotonTargets.All, o);
            }
            if (Shoot_Count >= Wepon_Reload)
            {
                if (Weapon11ammo <= GM.weaponammoen)
                {
                    GM.WS.OnClicked(LastWeapon);
                    pv.RPC("WeaponSetting", PhotonTargets.Others, LastWeapon);
                }
                ani.SetBool("Reload_b", true);
                reload = true;
            }
        }
        else if (Weapon == 6 || Weapon == 2)
        {
            // Weapons 2 and 6 only start auto-fire here; FixedUpdate fires the shots and dShoot
            // stops them.
            if (autoshoot)
            {
                return;
            }
            // Payload: start flag, owner ID, weapon.
            object[] o = { true, PhotonNetwork.player.ID, Weapon };
            pv.RPC("ShootRPC_Auto", PhotonTargets.All, o);
        }
        else
        {
            // Weapons 1, 4 and 5 have unlimited reloads, so only the magazine is tracked.
            if (_timespan >= Wepon_Rapid)
            {
                Shoot_Count++;
                _timespan = 0f;
                object[] o = { Weapon, PhotonNetwork.player.ID, ((shotpoint.position + transform.forward) * shotpoint.transform.localScale.x),transform.rotation };
                pv.RPC("ShootRPC", PhotonTargets.All, o);
            }
            if (Shoot_Count >= Wepon_Reload)
            {
                ani.SetBool("Reload_b", true);
                reload = true;
            }
        }
        
        // Refreshes the HUD: "left/reserve" for limited weapons, only the rounds left for the
        // others.
        if(Weapon==11)
        {
            StringBuilder _text = new StringBuilder();

            _text.Append(Wepon_Reload - Shoot_Count);
            _text.Append("/");
            _text.Append(Weapon11ammo - GM.weaponammoen);
            GM.AmmoText.text = _text.ToString();
        }
        else if (Weapon == 10)
        {
            StringBuilder _text = new StringBuilder();

            _text.Append(Wepon_Reload - Shoot_Count);
            _text.Append("/");
            _text.Append(Weapon10ammo - GM.weaponammoen);
            GM.AmmoText.text = _text.ToString();
        }
        else if (Weapon == 9)
        {
            StringBuilder _text = new StringBuilder();

            _text.Append(Wepon_Reload - Shoot_Count);
            _text.Append("/");
            _text.Append(Weapon9ammo - GM.weaponammoen);
            GM.AmmoText.text = _text.ToString();
        }
        else if (Weapon == 7)
        {
            StringBuilder _text = new StringBuilder();

            _text.Append(Wepon_Reload - Shoot_Count);
            _text.Append("/");
            _text.Append(Weapon7ammo - GM.weaponammoen);
            GM.AmmoText.text = _text.ToString();
        }
        else if (Weapon == 6)
        {
            StringBuilder _text = new StringBuilder();

            _text.Append(Wepon_Reload - Shoot_Count);
            _text.Append("/");
            _text.Append(Weapon6ammo - GM.weaponammoen);
            GM.AmmoText.text = _text.ToString();
        }
        else if (Weapon==3)
        {
            StringBuilder _text = new StringBuilder();

            _text.Append(Wepon_Reload - Shoot_Count);
            _text.Append("/");
            _text.Append(Weapon3ammo - GM.weaponammoen);
            GM.AmmoText.text = _text.ToString();
        }
        else GM.AmmoText.text = (Wepon_Reload - Shoot_Count).ToString();
    }

    /// <summary>
    /// Releasing shoot stops auto-fire on every copy.
    /// </summary>
    public void dShoot()
    {
        if (Weapon == 6 || Weapon == 2)
        {
            object[] o = { false, PhotonNetwork.player.ID, Weapon };
            pv.RPC("ShootRPC_Auto", PhotonTargets.All, o);
        }
    }

    /// <summary>
    /// Sent by the owner when an auto weapon's magazine empties, so every copy stops firing
    /// together.
    /// </summary>
    [PunRPC]
    public void ShootRPC_Reloaded()
    {
        autoshoot = false;
    }


    /// <summary>
    /// Starts or stops auto-fire on this copy; other copies also take on the sent weapon if they
    /// have a different one.
    /// </summary>
    [PunRPC]
    public void ShootRPC_Auto(object[] o)
    {
        if ((bool)o[0])
        {
            autoshoot = true;
            autoshootowner = (int)o[1];
            if (((int)o[2] !=Weapon)&&!pv.isMine)
            {
                WeaponSetting((int)o[2]);
            }
        }
        else
        {
            autoshoot = false;
            if (((int)o[2] != Weapon)&& !pv.isMine)
            {
                WeaponSetting((int)o[2]);
            }
        }
    }



    public void throwGrenade()
    {
        if(GrenadeCount>0&&Alive&&_timespangrenade<=0f)
        {
            _timespangrenade = 0.5f;
            GrenadeCount--;
            ViewManager.VM.Grenade.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = GrenadeCount.ToString();
            // Spawn point: the shotpoint raised by 5 times the player's scale, plus one unit
            // forward.
            object[] o = { PhotonNetwork.player.ID, (new Vector3( shotpoint.position.x, shotpoint.position.y + 5f * transform.localScale.x,shotpoint.position.z)+(transform.forward)), transform.rotation };
            pv.RPC("Grenade", PhotonTargets.All, o);

            // The HUD entry is switched off once the last item is used.
            if (GrenadeCount <= 0 && pv.isMine)
            {
                ViewManager.VM.inGrenade(false);
            }
        }
    }

    public void throwDynamite()
    {
        if (DynamiteCount > 0 && Alive && _timespangrenade <= 0f)
        {
            _timespangrenade = 0.5f;
            DynamiteCount--;
            ViewManager.VM.Dynamite.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = DynamiteCount.ToString();
            object[] o = { PhotonNetwork.player.ID, (new Vector3(shotpoint.position.x, shotpoint.position.y + 5f * transform.localScale.x, shotpoint.position.z) + (transform.forward)), transform.rotation };
            pv.RPC("Dynamite", PhotonTargets.All, o);
            if (DynamiteCount <= 0 && pv.isMine)
            {
                ViewManager.VM.inDynamite(false);
            }
        }
    }

    public void throwTrap()
    {
        if (TrapCount > 0 && Alive && _timespangrenade <= 0f)
        {
            _timespangrenade = 0.5f;
            TrapCount--;
            ViewManager.VM.Trap.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = TrapCount.ToString();
            object[] o = { PhotonNetwork.player.ID, (new Vector3(shotpoint.position.x, shotpoint.position.y + 5f * transform.localScale.x, shotpoint.position.z) + (transform.forward)), transform.rotation };
            pv.RPC("Trap", PhotonTargets.All, o);
            if (TrapCount <= 0 && pv.isMine)
            {
                ViewManager.VM.inTrap(false);
            }
        }
    }

    /// <summary>
    /// Each copy instantiates its own local dynamite with the thrower's ID and a fixed spin.
    /// </summary>
    [PunRPC]
    void Dynamite(object[] i)
    {
        GameObject _dynamite = Instantiate(Resources.Load("Dynamite"), (Vector3)i[1], (Quaternion)i[2]) as GameObject;

        _dynamite.GetComponent<dinamite>().Owner = (int)i[0];

        _dynamite.GetComponent<Rigidbody>().AddTorque(new Vector3(50F, 25F, 75F), ForceMode.Impulse);
    }

    /// <summary>
    /// The throw force uses this copy's forward direction, not the rotation sent in the payload.
    /// </summary>
    [PunRPC]
    void Grenade(object[] i)
    {
        GameObject _grenade = Instantiate(Resources.Load("Grenade"), (Vector3)i[1], (Quaternion)i[2]) as GameObject;

        _grenade.GetComponent<Grenade>().Owner =(int)i[0];

        _grenade.GetComponent<Rigidbody>().AddForce(transform.forward * 25F+Vector3.up*1f, ForceMode.Impulse);
        _grenade.GetComponent<Rigidbody>().AddTorque(new Vector3(50F, 25F, 75F), ForceMode.Impulse);
    }

    /// <summary>
    /// A trap gets a small upward push and a spin around the vertical axis.
    /// </summary>
    [PunRPC]
    void Trap(object[] i)
    {
        GameObject _trap = Instantiate(Resources.Load("Trap"), (Vector3)i[1], (Quaternion)i[2]) as GameObject;

        _trap.GetComponent<Trapitem>().Owner = (int)i[0];

        _trap.GetComponent<Rigidbody>().AddForce( Vector3.up * 2f, ForceMode.Impulse);
        _trap.GetComponent<Rigidbody>().AddTorque(new Vector3(0f,30f,0f), ForceMode.Impulse);
    }

    /// <summary>
    /// Payload: [0] weapon, [1] owner ID, and from Shoot also [2] position and [3] rotation.
    /// </summary>
    [PunRPC]
    public void ShootRPC(object[] i)
    {
        
        bool ismine = pv.isMine;
        
        // A sword swing only sets the animation flag; no bullet is spawned.
        if ((int)i[0] == 8) {

            ani.SetBool("Shoot_c", true);
            return;
        }
        
        ani.SetBool("Shoot_b", true);


        GameObject _bullet = null;

        // Muzzle point with the same formula as Shoot; the muzzle effect always uses it, and
        // bullets use it when no position was sent.
        Vector3 shotpo = (shotpoint.position + transform.forward) * shotpoint.transform.localScale.x;

        PP.position = shotpo;

        // A copy that missed a weapon change switches first, so it fires the right bullet.
        if ((int)i[0] != Weapon)
        {
            WeaponSetting((int)i[0]);
        }

        // Weapon 3 fires six bullets with spread index j; pooled bullets are used while BG still
        // holds at least six, checked on every pass.
        if ((int)i[0] == 3)
        {
            for (int j = 0; j < 6; j++)
            {
                if (BG.childCount >= 6)
                {
                    _bullet = BG.GetChild(j).gameObject;

                    // Shots from Shoot carry position and rotation; auto-fire shots carry only
                    // weapon and owner, so the bullet is placed from this copy's transform.
                    if (i.Length > 2)
                    {
                        _bullet.GetComponent<Bullet>().SetBullet((int)i[0], BG, (int)i[1], (Vector3)i[2], (Quaternion)i[3], j, string.Empty, transform.localScale.x,ismine);
                    }
                    else
                    {
                        _bullet.transform.rotation = transform.rotation;

                        _bullet.transform.position = shotpo;

                        _bullet.GetComponent<Bullet>().SetBullet((int)i[0], BG, (int)i[1], j, string.Empty, transform.localScale.x,ismine);
                    }

                    _bullet.transform.parent = BS;
                }
                else
                {
                    // With the pool too small a new bullet is loaded from Resources; it still gets
                    // BG for later reuse.
                    _bullet = Instantiate(Resources.Load("Bullet"), shotpo, transform.rotation) as GameObject;

                    if (i.Length > 2)
                    {
                        _bullet.GetComponent<Bullet>().SetBullet((int)i[0], BG, (int)i[1], (Vector3)i[2], (Quaternion)i[3], j, string.Empty, transform.localScale.x,ismine);
                    }
                    else
                    {
                        _bullet.GetComponent<Bullet>().SetBullet((int)i[0], BG, (int)i[1], j, string.Empty, transform.localScale.x,ismine);
                    }

                    _bullet.transform.parent = BS;
                }
            }
        }
        else
        {
            // One bullet for every other weapon, taken from the pool when any is left.
            if (BG.childCount > 0)
            {
                _bullet = BG.GetChild(0).gameObject;

                if (i.Length > 2)
                {
                    _bullet.GetComponent<Bullet>().SetBullet((int)i[0], BG, (int)i[1], (Vector3)i[2], (Quaternion)i[3], 0, string.Empty, transform.localScale.x,ismine);
                }
                else
                {
                    _bullet.transform.rotation = transform.rotation;

                    _bullet.transform.position = shotpo;

                    _bullet.GetComponent<Bullet>().SetBullet((int)i[0], BG, (int)i[1], 0, string.Empty, transform.localScale.x,ismine);
                }

                _bullet.transform.parent = BS;
            }
            else
            {
                _bullet = Instantiate(Resources.Load("Bullet"), shotpo, transform.rotation) as GameObject;

                if (i.Length > 2)
                {
                    _bullet.GetComponent<Bullet>().SetBullet((int)i[0], BG, (int)i[1], (Vector3)i[2], (Quaternion)i[3], 0, string.Empty, transform.localScale.x,ismine);
                }
                else
                {
                    _bullet.GetComponent<Bullet>().SetBullet((int)i[0], BG, (int)i[1], 0, string.Empty, transform.localScale.x,ismine);
                }

                _bullet.transform.parent = BS;
            }
        }
        PS.Play();
    }


    /// <summary>
    /// Pickups and damage. Every copy sees the contact, but points and damage are applied only on
    /// the owner.
    /// </summary>
    public void OnTriggerEnter(Collider coll)
    {
        if (coll.CompareTag("ScoreBox"))
        {
            if (pv.isMine)
            {
                int _score = coll.GetComponent<ScoreBox>().Score;

                GM.addExp(_score);

                SoundManager.SM.PlayAudio(SoundManager.SM.GetPoint, 1f);

                GameObject _exp = null;

                if (EG.childCount > 0)
                {
                    _exp = EG.GetChild(0).gameObject;

                    _exp.GetComponent<Exp>().Setting(_score, transform.position, EG);

                    _exp.transform.parent = null;

              
    
                }
                else
                {
                    _exp = Instantiate(Resources.Load("Exp"), transform.position, Quaternion.Euler(new Vector3(30, 0, 0)))as GameObject;

                    _exp.GetComponent<Exp>().Setting(_score, transform.position, EG);
                }
            }

            // Every copy moves the score box out of play and parents it under GM.scorelistg, so
            // only the owner scores but the box disappears everywhere.
            coll.transform.position = new Vector3(0, -10f, 0);

            coll.transform.parent = GM.scorelistg;

        }
        else if (coll.CompareTag("Explosion") )
        {
            Explosion boom = coll.GetComponent<Explosion>();
            if (pv.isMine&&Alive)
            {
                SoundManager.SM.PlayAudio(SoundManager.SM.Impact, 0.8f);

                // Damage goes through GameManager, and HP is read right after, so a kill depends
                // on that call having lowered it; regeneration is held off for 12 s.
                GM.HPHitm(boom.Power);
                hptime = 12f;
                
                if (HP <= 0)
                {
                    // Finds the explosion's owner among the player objects by
                    // instantiationData[0]; if that player is no longer present, no death is
                    // recorded.
                    for (int _pm = 0; _pm < GM.PM.childCount; _pm++)
                    {
                        PhotonView EPV = GM.PM.GetChild(_pm).GetComponent<PhotonView>();

                        if ((int)EPV.instantiationData[0] == boom.Owner)
                        {

                            dead(boom.Owner, (string)EPV.instantiationData[1]);
                        }
                    }
                }
            }
        }
        else if (coll.CompareTag("Sword"))
        {
            Sword _sword = coll.GetComponent<Sword>();
            
            // A player's own sword never hurts them.
            if (pv.isMine&&_sword.PC.PID!=PID)
            {
                if (Alive)
                {
                    SoundManager.SM.PlayAudio(SoundManager.SM.Impact, 0.8f);

                    GM.HPHitm(_sword.Power);
                    hptime = 12f;
                    if (HP <= 0)
                    {
                        for (int _pm = 0; _pm < GM.PM.childCount; _pm++)
                        {
                            PhotonView EPV = GM.PM.GetChild(_pm).GetComponent<PhotonView>();

                            if ((int)EPV.instantiationData[0] == _sword.PC.PID)
                            {
                                dead(_sword.PC.PID, (string)EPV.instantiationData[1]);
                            }
                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// Death with no contact to credit, such as from outside this class: credits LastHitOwner if
    /// one is set, otherwise dies locally without a kill RPC.
    /// </summary>
    public void mydead()
    {
        if (Alive)
        {
            // If no player with that ID is found, nothing happens and the player stays alive.
            if (LastHitOwner != -2)
            {

                for (int i = 0; i < GM.PM.childCount; i++)
                {
                    Player_Controller PC = GM.PM.GetChild(i).GetComponent<Player_Controller>();

                    if (PC.PID == LastHitOwner)
                    {
                        dead(LastHitOwner, PC.name);
                        break;
                    }
                }
            }
            else
            {
                ADSAdmob();
                ani.SetBool("Death_b", true);
                Alive = false;
                AS.clip = SoundManager.SM.Dead;
                AS.Play();
            }
        }
    }


    /// <summary>
    /// Counts deaths in GM.ADCount: the first death preloads an interstitial, the second shows it
    /// if ready and resets the count, otherwise it requests another load.
    /// </summary>
    void ADSAdmob()
    {

        GM.ADCount++;

        if (GM.ADCount >= 2)
        {
            if (GoogleMobileAd.IsInterstitialReady)
            {
                ServerManager.SM.ad = true;
                GoogleMobileAd.ShowInterstitialAd();

                GM.ADCount = 0;
            }
            else
            {
                GoogleMobileAd.LoadInterstitialAd();
            }
        }
        else if (GM.ADCount == 1)
        {
            if (GoogleMobileAd.IsInterstitialReady == false)
            {
                GoogleMobileAd.LoadInterstitialAd();
            }
        }
    }

    /// <summary>
    /// Credits owner with this kill and broadcasts it; the Alive check and setting Alive before the
    /// RPC stop a second call from sending it twice.
    /// </summary>
    public void dead(int owner, string name)
    {
        if (Alive)
        {
            ADSAdmob();

            AS.clip = SoundManager.SM.Dead;
            AS.Play();

            // Payload: victim ID, killer ID, victim name, killer name, position and reward. The
            // reward is round((Level - 1) * Level / 2 * 45) + 50: 50 at level 1, 185 at level 3,
            // 320 at level 4.
            object[] o = { PhotonNetwork.player.ID, owner, PhotonNetwork.playerName, name, transform.position, Mathf.RoundToInt((GM.Level - 1) * GM.Level / 2f * 45f) + 50 };

            Alive = false;
            
            pv.RPC("kill", PhotonTargets.All, o);

            PhotonNetwork.player.SetScore(0);
        }
    }

    /// <summary>
    /// Runs on every copy of the dead player; the text, AI credit and reward apply only on the
    /// victim's or killer's own client.
    /// </summary>
    [PunRPC]
    public void kill(object[] o)
    {
        ani.SetBool("Death_b", true);

        Alive = false;
        score = 0;

        // The tag is changed so the body no longer counts as a player.
        transform.tag = "none";

        if (GM.MyID == (int)o[0])//who death
        {
            GM.AlretText.GetComponent<AlertText>().setText("Killed By " + ((string)o[3]), 2, 3f);

            // A killer ID of -1 marks an AI; the victim's client finds it by name under GM.AM and
            // sends it the reward through its scoreup RPC.
            if ((int)o[1]== -1)
            {
                Ai _ai = GM.AM.FindChild((string)o[3]).GetComponent<Ai>();
               
                _ai.pv.RPC("scoreup", PhotonTargets.All, (int)o[5]);
            }
        }
        else if (GM.MyID == (int)o[1])
        {
            // The killer's client extends its streak before reading killcount.
            GM.setKilltime();
            GM.setKillcount();
            StringBuilder _multiKill = new StringBuilder();
            StringBuilder _message = new StringBuilder();
           

                // The streak line always starts with a newline, so the message ends with one even
                // without a bonus.
                _multiKill.Append("\n");


            // Streak bonus on top of the reward: +50 for 2 kills, +100 for 3, +150 for 4, +200 for
            // 5 or more. Example: a reward of 185 on the third kill gives 285.
            int myscore = (int)o[5];

            if (GM.killcount >= 6)
            {
              
                _multiKill.Append("Crazy Kill!");
                myscore += 200;
            }
            else if (GM.killcount == 5)
            {
                
                _multiKill.Append("Penta  Kill!");
                myscore += 200;
            }
            else if (GM.killcount == 4)
            {
               
                _multiKill.Append("Quadra  Kill!");
                myscore += 150;
            }
            else if (GM.killcount == 3)
            {
               
                _multiKill.Append("Triple Kill!");
                myscore += 100;
            }
            else if (GM.killcount == 2)
            {
                
                _multiKill.Append("Double Kill!");
                myscore += 50;
            }

            _message.Append("You Killed ");
            _message.Append((string)o[2]);
            _message.Append(_multiKill.ToString());

            GM.AlretText.GetComponent<AlertText>().setText(_message.ToString(), 1, 3f);

            // Asks the master client to spawn gold where the victim died.
            GetComponent<PhotonView>().RPC("GoldGenerator", PhotonTargets.MasterClient, transform.position);
          
            GM.addExp(myscore);
        }
    }
    /// <summary>
    /// Runs on the master client; the gold is a scene object owned by the room, placed at height 1
    /// at the victim's x and z.
    /// </summary>
    [PunRPC]
    public void GoldGenerator(Vector3 o)
    {
        PhotonNetwork.InstantiateSceneObject("Gold",new Vector3 ( o.x,1f,o.z), Quaternion.identity, 0, null);
    }





}
