/*
 * Drives the player's car along a splineMove path and tweens its speed between MinSpeed and
 * MaxSpeed as the throttle is pressed and released. It turns crashes into physics motion and stops
 * at stations to pick up or drop off passengers, reporting each stage through events. The shared
 * speedTweener is killed before any new speed tween starts and whenever IsPause is assigned. After
 * the first crash, isFirstCollision blocks throttle input until Clear or ResumeGame runs resetCar.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SWS;
using UnityEngine.SceneManagement;

public class CarPlayer : MonoBehaviour, ICarGame
{
    public float MinSpeed = 1.5f;
    /// <summary>
    /// Update divides by MaxSpeed for the gauge fill and engine pitch, so it must stay above zero
    /// and above MinSpeed.
    /// </summary>
    public float MaxSpeed = 25f;
    /// <summary>
    /// 0 到最大速度全油门加速的时候
    /// </summary>
    public float FullTime = 0.7f;

    public Image ImgSpeed;
    public SpriteRenderer Car;
    public SpriteRenderer CarBreak;
    public Transform CarShadow;
    //动画
    public ParticleSystem MoneyFly;
    public ParticleSystem Exhaust;
    public TextMeshPro TxtMoney;

    public Transform ImpactCircle;


    //声音
    public AudioClip SoundCrash;
    public AudioClip SoundCashRegist;
    public AudioClip SoundPickUp;
    public AudioClip SoundOpenDoor;
    public AudioClip SoundDropOff;
    public AudioClip SoundCloseDoor;

    public Passenger PassengerInCar;

    [SerializeField]
    private bool isPause;
    /// <summary>
    /// Assigning either value kills the running speed tween without completing it, so the speed
    /// stays wherever the tween had reached.
    /// </summary>
    public bool IsPause
    {
        get => isPause;
        set
        {
            isPause = value;
            if (speedTweener != null)
            {
                speedTweener.Kill(false);
            }
        }
    }
    private Tweener speedTweener;
    private Rigidbody2D rbody;

    private splineMove carMove;
    private Vector3 shadowDir = new Vector3(-0.2f,0f,0f);
    /// <summary>
    /// Set even while paused, so onAutoGo and onReadyGo can restart acceleration when the car
    /// leaves a station with the button still held.
    /// </summary>
    private bool isThrottlePressed;
    /// <summary>
    /// Latches on the first crash and stays set until resetCar clears it.
    /// </summary>
    private bool isFirstCollision;
    private AudioSource engineSound;

    //事件通知
    public event Action OnCollision;
    public event Action<StopStationType, int> OnEnterStation;
    public event Action<StopStationType> OnLeaveStation;
    public event Action OnStartLine;
    public event Action OnEndLine;
    void Start()
    {
        carMove = GetComponent<splineMove>();
        rbody = GetComponent<Rigidbody2D>();
        engineSound = GetComponent<AudioSource>();
        MoneyFly.Stop();
        // Engine pitch starts at zero; Update then raises it in step with speed.
        engineSound.pitch = 0f;
    }

    /// <summary>
    /// 换新车
    /// </summary>
    /// <param name="car"></param>
    public void UpdateCar(CarInfo car)
    {
        var carRender = transform.Find("Car").GetComponent<SpriteRenderer>();
        carRender.sprite = Resources.Load<Sprite>(car.Path);
        // Sizes the collider from the texture in world units; a 128x256 texture at 100 pixels per
        // unit gives 1.28 x 2.56.
        carRender.GetComponent<BoxCollider2D>().size = new Vector2(carRender.sprite.texture.width / carRender.sprite.pixelsPerUnit, carRender.sprite.texture.height / carRender.sprite.pixelsPerUnit);
        transform.Find("Car_Shadow").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(car.Path + "_Shadow");
        transform.Find("Car_Break").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(car.Path+"_Break");
        GameDataCenter.Instance.CurrentCarId = car.Id;
    }

    /// <summary>
    /// Drops the reference and destroys any Passenger still parented under the car, such as one
    /// left from the previous level.
    /// </summary>
    public void ClearPassenger()
    {
        if (PassengerInCar != null)
        {
            PassengerInCar = null;
        }
        Passenger passen = transform.GetComponentInChildren<Passenger>();
        if (passen != null)
        {
            Destroy(passen.gameObject);
            Debug.Log("Delete Passager from last Level");
        }
    }
    void Update()
    {
        ImgSpeed.fillAmount = carMove.speed / MaxSpeed;
        // Pitch is linear in speed, reaching 0.65 at MaxSpeed.
        engineSound.pitch = carMove.speed / MaxSpeed * 0.65f;
        // A fixed world offset keeps the shadow to the left whatever the car's rotation.
        CarShadow.position = transform.position + shadowDir;

    }

    public void OnPointDown()
    {
        // Recorded before the pause checks, so a press made while stopped is still honoured later.
        isThrottlePressed = true;
        if (isPause) return;
        if (isFirstCollision) return;
        Car.enabled = true;
        CarBreak.enabled = false;
        emmitSkidMark(false);
        // Already at top speed, so no tween is needed.
        if (carMove.speed == MaxSpeed) return;
        if (speedTweener != null)
        {
            speedTweener.Kill(false);
        }
        // Duration scales with the remaining gap. With defaults, from 1.5 the time is
        // 23.5/23.5*0.7 = 0.7 s; from 13.25 it is 11.75/23.5*0.7 = 0.35 s.
        float t = (MaxSpeed - carMove.speed) / (MaxSpeed - MinSpeed) * FullTime;
        speedTweener = DOTween.To(() =>
        {
            return carMove.speed;
        }, x =>
        {
            carMove.ChangeSpeed(x);
        }, MaxSpeed, t).SetEase(Ease.OutSine);
        Debug.Log("Acc.. from=" + carMove.speed + " to=" + MaxSpeed + " tm=" + t);
    }

    public void OnPointUp()
    {
        isThrottlePressed = false;
        if (isPause) return;
        if (isFirstCollision) return;
        Car.enabled = false;
        CarBreak.enabled = true;
        if (speedTweener != null)
        {
            speedTweener.Kill(false);
        }
        // Braking uses 60% of FullTime. From 25 it takes 0.42 s. Abs covers speeds below MinSpeed:
        // from 0 it takes 1.5/23.5*0.42 ≈ 0.027 s, and the tween raises the speed to MinSpeed.
        float t = Mathf.Abs(carMove.speed - MinSpeed) / (MaxSpeed - MinSpeed) * (FullTime * 0.6f);
        speedTweener = DOTween.To(() =>
        {
            return carMove.speed;
        }, x =>
        {
            carMove.ChangeSpeed(x);
        }, MinSpeed, t).SetEase(Ease.OutSine).OnComplete(() =>
        {
            emmitSkidMark(false);
        });

        Debug.Log("Break from" + carMove.speed + " to" + MinSpeed + " tm=" + t);
        emmitSkidMark(true);
    }
    private void emmitSkidMark(bool isEmmit)
    {
        foreach (var sm in GetComponentsInChildren<TrailRenderer>())
        {
            sm.emitting = isEmmit;
        }
    }

    /// <summary>
    /// Unlike emmitSkidMark, this erases trail segments already drawn.
    /// </summary>
    private void clearSkidMark()
    {
        foreach (var sm in GetComponentsInChildren<TrailRenderer>())
        {
            sm.Clear();
        }
    }

    /// <summary>
    /// 从游戏失败的角度重置
    /// </summary>
    private void resetCar()
    {
        Debug.Log("Reset Car");
        rbody.velocity = Vector2.zero;
        rbody.angularVelocity = 0f;
        carMove.enabled = true;
        if (speedTweener != null)
        {
            speedTweener.Kill(false);
        }
        isFirstCollision = false;
        IsPause = false;
        // Restores text alpha that an earlier fade may have left at zero.
        TxtMoney.DOFade(1f, 0.01f);
        TxtMoney.gameObject.SetActive(false);
        //重置特效
        ImpactCircle.SetParent(transform);
        ImpactCircle.position = transform.position;
        ImpactCircle.gameObject.SetActive(false);
        Exhaust.Clear();
        clearSkidMark();
    }

    /// <summary>
    /// 从成功的角度重置
    /// </summary>
    public void Clear()
    {
        Debug.Log("Reset Car");
        resetCar();
        carMove.ChangeSpeed(0.001f);
        carMove.StartMove();
        carMove.GoToWaypoint(0);
        carMove.ChangeSpeed(0f);
    }

    /// <summary>
    /// Continues the paused path from where the car stopped, at near-zero speed until the next
    /// OnPointDown.
    /// </summary>
    public void ResumeGame()
    {
        Debug.Log("Resume Car");
        resetCar();
        carMove.Resume();
        carMove.ChangeSpeed(0.001f);
    }
    #region 不同的碰撞发送者
    /// <summary>
    /// Only the first contact is handled until resetCar. Speed is read before the tween is killed
    /// and the spline stopped, then the car's motion is handed to Rigidbody2D.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (!isFirstCollision)
        {
            var resumeSpeed = carMove.speed;
            if (speedTweener != null)
            {
                speedTweener.Kill(false);
            }
            carMove.Pause(0f);
            carMove.ChangeSpeed(0f);
            carMove.enabled = false;
            IsPause = true;
            // Any NPC but a Train sends the car on along its heading at the pre-crash speed; at z
            // = 90° and speed 10, velocity is (0, 10).
            if (collision.collider.GetComponent<CarNPC>().CarType != SendCarType.Train)
            {
                //强制按照碰撞前的速度来模拟碰撞后的速度和方向
                rbody.velocity = new Vector2(Mathf.Cos(Mathf.Deg2Rad * transform.rotation.eulerAngles.z) * resumeSpeed, Mathf.Sin(Mathf.Deg2Rad * transform.rotation.eulerAngles.z) * resumeSpeed);
                Debug.Log("Impact:v=" + rbody.velocity + " pos=" + rbody.position + " r=" + rbody.rotation);
            }

            AudioPlayerManager.Instance.PlaySoundEffectClip(SoundCrash);

            // The impact circle is centred on the mean contact point; contacts at (0,0) and (2,0)
            // give (1,0).
            Vector2 contactInfo = Vector2.zero;
            foreach (var contact in collision.contacts)
            {
                contactInfo += contact.point;
            }
            var circle = ImpactCircle.GetComponent<SpriteRenderer>();
            ImpactCircle.gameObject.SetActive(true);
            ImpactCircle.position = contactInfo / collision.contacts.Length;
            ImpactCircle.localScale = new Vector3(0.01f, 0.01f, 0.01f);
            // Detached so the circle stays at the impact point while the car slides.
            ImpactCircle.SetParent(null);
            // Alpha is reset to 1 because the previous crash's fade left it at 0.
            circle.color = new Color(circle.color.r, circle.color.g, circle.color.b, 1f);
            circle.DOFade(0f, 1.5f);
            ImpactCircle.DOScale(6f, 1.5f).OnComplete(() =>
            {
                ImpactCircle.gameObject.SetActive(false);
            });
            emmitSkidMark(false);
            OnCollision?.Invoke();

            isFirstCollision = true;
        }
        Debug.Log("碰撞。。。"+collision.collider.name);
    }
    #endregion
    #region 不同的Trigger传感器
    /// <summary>
    /// Stops the car and snaps it into position. A Begin station then loads the passenger; any
    /// other station type unloads the passenger and shows the fare.
    /// </summary>
    public void OnStationCollider(Station station)
    {
        IsPause = true;
        carMove.Pause(0f);
        carMove.ChangeSpeed(0f);
        if (station.WayPoint != null)
        {
            // The loop does not break, so if the waypoint appears more than once the last match is
            // where the car ends up.
            for (var i = 0; i < carMove.pathContainer.waypoints.Length; i++)
            {
                if (carMove.pathContainer.waypoints[i] == station.WayPoint)
                {
                    carMove.GoToWaypoint(i);
                }
            }
        }
        else
        {
            //横向停靠
            var srcPos = carMove.transform.position;
            // Up/Down stations align the car's x with the station, and other orientations align y.
            if (station.PointOrient == PointDirection.Down ||
                station.PointOrient == PointDirection.Up)
            {
                carMove.transform.position = new Vector3(
                    station.transform.position.x,
                    srcPos.y,
                    srcPos.z);
            }
            else
            {
                carMove.transform.position = new Vector3(
                    srcPos.x,
                    station.transform.position.y,
                    srcPos.z);
            }
        }
        if (station.StationType == StopStationType.Begin)
        {
            Debug.Log("In Station Pick up");
            OnEnterStation?.Invoke(station.StationType, 0);
            station.InPassenger.IsMoving = true;
            PassengerInCar = station.InPassenger;

            AudioPlayerManager.Instance.PlaySoundEffectClip(SoundPickUp);
            // The car resumes through onAutoGo only after the passenger has walked in and been
            // parented to it.
            PassengerInCar.WalkToTarget(station.GetStationPoint(), () =>
            {
                PassengerInCar.transform.SetParent(transform);

                AudioPlayerManager.Instance.PlaySoundEffectClip(SoundOpenDoor);
                onAutoGo();
            });
        }
        else
        {
            Debug.Log("In Station Drop Off");
            // Integer Range excludes the max, giving 20 to 49. Listeners receive it at once,
            // before the animation.
            var MoneyAdd = UnityEngine.Random.Range(20, 50);
            OnEnterStation?.Invoke(station.StationType, MoneyAdd);
            if (PassengerInCar == null)
            {
                Debug.LogError("No Passenger In Car");
            }

            AudioPlayerManager.Instance.PlaySoundEffectClip(SoundDropOff);
            //车门打开，把人放下来，然后人走过去，车门关闭

            Sequence seq = DOTween.Sequence();
                // At 0.5 s the passenger is set down and walks off; at 1.5 s the money effect
                // plays. The car resumes when the walk ends, independent of the sequence.
                seq.AppendInterval(0.5f);
                seq.AppendCallback(() =>
                {
                    PassengerInCar.transform.SetParent(station.transform);
                    PassengerInCar.transform.position = station.GetStationPoint();
                    // Turns the passenger to face the destination before walking.
                    PassengerInCar.transform.up = station.DestPoint.position - station.GetStationPoint();
                    PassengerInCar.IsMoving = true;
                    AudioPlayerManager.Instance.PlaySoundEffectClip(SoundCloseDoor);
                    PassengerInCar.WalkToTarget(station.DestPoint.position, () =>
                    {
                        //passager跑到终点吧
                        PassengerInCar.SetVisible(false);
                        PassengerInCar.Talk(GameDataCenter.Instance.GetRandomAppraise(), 0.6f);
                        PassengerInCar = null;
                        onReadyGo();
                    });

                });

            seq.AppendInterval(1f);
            seq.AppendCallback(() =>
            {
                AudioPlayerManager.Instance.PlaySoundEffectClip(SoundCashRegist);
                MoneyFly.Play();
                // The text flies to a random point within ±5 units on each axis, holds for 1 s,
                // then fades over 1 s.
                var randX = UnityEngine.Random.Range(-5f, 5f);
                var randY = UnityEngine.Random.Range(-5f, 5f);
                var target = transform.position + new Vector3(randX, randY, 0);
                TxtMoney.DOFade(1f, 0.01f);
                TxtMoney.transform.rotation = Quaternion.identity;
                TxtMoney.transform.position = transform.position;
                TxtMoney.text = "+" + MoneyAdd;
                TxtMoney.gameObject.SetActive(true);
                TxtMoney.transform.DOMove(target, 1f);
                TxtMoney.DOFade(0f, 1f).SetDelay(1f);
            });
        }


    }
    /// <summary>
    /// A start line only notifies listeners. An end line kills the speed tween but keeps the spline
    /// moving at the current speed, or at MinSpeed if stopped.
    /// </summary>
    public void OnLineCollider(StartEndLine line)
    {
        if (line.LType == LineType.Start)
        {
            Debug.Log("出发");
            OnStartLine?.Invoke();

        }
        if (line.LType == LineType.End)
        {
            Debug.Log("结束");
            var resumeSpeed = carMove.speed;
            IsPause = true;
            if (resumeSpeed == 0f)
            {
                resumeSpeed = MinSpeed;
            }
            carMove.ChangeSpeed(resumeSpeed);
            OnEndLine?.Invoke();
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
    }
    /// <summary>
    /// OnPointDown returns early while paused, so a throttle held through the stop is re-applied
    /// here.
    /// </summary>
    private void onAutoGo()
    {
        IsPause = false;
        carMove.Resume();
        OnLeaveStation?.Invoke(StopStationType.Begin);
        if(isThrottlePressed)
        {
            OnPointDown();
        }
    }
    /// <summary>
    /// Same as onAutoGo, but reports the End station type.
    /// </summary>
    private void onReadyGo()
    {
        IsPause = false;
        carMove.Resume();
        OnLeaveStation?.Invoke(StopStationType.End);
        if (isThrottlePressed)
        {
            OnPointDown();
        }

    }
    #endregion
}
