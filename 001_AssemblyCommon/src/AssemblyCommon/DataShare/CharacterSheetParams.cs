using System.Runtime.Serialization.Formatters.Binary;
using ES;
using BEPUutilities;


namespace Common
{
    // @group character
    [ES.Format.ExtendedFormat]
    public struct CharacterSheetParams: ES.IComponent
    {
        /// <summary>
        /// Every parameter is a float, including on/off switches (1 on, 0 off) and counts such as
        /// mineCount or bulletsPerShot, which are whole numbers held as floats.
        /// </summary>
        public float    health; // здоровье персонажа
        public float    armour; // броня персонажа
        public float    endurance; // выносливость
        /// <summary>
        /// Rates are per second. With endurance 100, enduranceDepletionRun 20 gives 5 s of running,
        /// and enduranceRegen 10 refills from empty in 10 s.
        /// </summary>
        [ES.Hint("сколько endurance восстанавливается за секунду")]
        public float    enduranceRegen; // восполнение endurance за секунду
        [ES.Hint("сколько endurance тратится за секунду во время бега")]
        public float    enduranceDepletionRun; // трата endurance за секунду бега
        [ES.Hint("сколько endurance тратится за секунду задержки дыхания")]
        public float    enduranceDepletionHoldBreath; // трата endurance за секунду задержки дыхания
        [ES.Hint("нельзя начать бежать, если endurance меньше этого")]
        public float    enduranceRequiredToRun; // сколько endurance необходимо для начала бега
        [ES.Hint("нельзя задержать дыхание, если endurance меньше этого")]
        public float    enduranceRequiredToHoldBreath; // сколько endurance необходимо для перехода в состояние задержки дыхания
        public float    avatarHeight; // высота аватара наклонённого прыжками и толчками оружия игрока (множитель)
        /// <summary>
        /// A fraction of the full range per second. At 0.5 a change from 0 to 1 takes 2 s.
        /// </summary>
        [ES.Hint("при изменении avatarHeight оно меняется не мнгновенно, а с такой скоростью")]
        public float    avatarHeightChangeSpeed; // скорость изменения аватара (0..1 в секунду)
        [ES.Hint("1 - игрок видит ловушки врага, 0 - нет")]
        public float    seeEnemyTraps; // 1 - ловушки врага, 0 - нет
        [ES.Hint("1 - игрок видит ловушки союзника, 0 - нет")]
        public float    seeAllyTraps; // 1 - ловушки союзника, 0 - нет
        [ES.Hint("1 - игрок видит помеченного врага сквозь стены, 0 - нет")]
        public float    seeMarkedEnemyThroughTheWalls; // вражеская метка - 1, иначе - 0
        [ES.Hint("1 - игрок отмечает игрока, делая его видимым сквозь стены, при попадании в него, 0 - нет")]
        public float    markEnemyTime;
        [ES.Hint("скорость передвижения вперёд")]
        public float    speedLimitForward; // скорость передвижения вперёд
        [ES.Hint("скорость передвижения взад")]
        public float    speedLimitBackward; // скорость передвижения взад
        [ES.Hint("скорость передвижения вбок")]
        public float    speedLimitSide; // скорость передвижения вбок
        [ES.Hint("скорость передвижения вперёд в режиме прицеливания")]
        public float    speedLimitForwardAim; // скорость передвижения вперёд в режиме прицеливания
        [ES.Hint("скорость передвижения взад в режиме прицеливания")]
        public float    speedLimitBackwardAim; // скорость передвижения взад в режиме прицеливания
        [ES.Hint("скорость передвижения вбок в режиме прицеливания")]
        public float    speedLimitSideAim; // скорость передвижения вбок в режиме прицеливания 
        [ES.Hint("максимальная скорость в воздухе (этим можно немного уменьшить разгон в воздухе)")]
        public float    maxAirSpeed; // максимальная скорость в воздухе (этим можно немного уменьшить разгон в воздухе) 
        [ES.Hint("во сколько раз базовое трение становится больше. Применяется в один тик в момент приземления")]
        public float    landingFrictionMultiplier; // во сколько раз увеличить базовое трение в момент приземления (для имитации застревания ног в грязи при приземлении)
        /// <summary>
        /// Example: 0.4 with shockDecayTime 0.5 starts the hit player at 0.4 of normal friction,
        /// and the effect is back to 1 half a second after the hit.
        /// </summary>
        [ES.Hint("стартовое значение коэффициента замедления при попадании пульки в игрока (от 0 до 1). За shockDecayTime секунд он увеличиться до 1")]
        public float    shockFrictionMultiplier; // стартовое значение коэффициента замедления при попадании пульки в игрока (от 0 до 1). За shockDecayTime секунд он увеличиться до 1
        [ES.Hint("время в секундах, за сколько пропадает действие шока от пульки")]
        public float    shockDecayTime; // время в секундах, за сколько пропадает действие шока от пульки
        [ES.Hint("при изменении enableToShoot оно меняется не мнгновенно, а с такой скоростью")]
        public float    enableToShootChangeSpeed; // 100 -> 0.01 секунды (1 тик)
        public float    aimingSpeed; // множитель, в реальный момент увеличивает скорость прицеливания
        [ES.Hint("угол обзора вне режима AIM")]
        public float    defaultWorldCameraFov;
        [ES.Hint("угол обзора в режиме AIM")]
        public float    aimWorldCameraFov;
        public float    weaponAmmoInClip; 
        public float    weaponAmmoInInventory;
        [ES.Hint("время перезарядки")]
        public float    weaponReloadDuration; // длительность перезарядки. Когда 0 - перезарядка завершена
        [ES.Hint("время полной перезарядки")]
        public float    weaponReloadFullDuration; // как и weaponReloadDuration, но время для количества патронов, которое необходимо занести в магазин
        [ES.Hint("время, необходимое для перевода оружия в положение, удобное для перезврядки")]
        public float    weaponReloadBeginDuration; // время перехода оружия в состояние, удобное для перезарядки
        [ES.Hint("время окончания перезарядки")]
        public float    weaponReloadEndDuration; // время анимации окончания перезарядки
        [ES.Hint("время отмены перезарядки")]
        public float    weaponReloadCancelDuration; // время перехода из перезарядки в режим Idle
        /// <summary>
        /// Example: 0.6 of a 2 s reload is 1.2 s.
        /// </summary>
        [ES.Hint("доля времени, за которую патроны переходят из инвентаря в магазин (от 0 до 1)")]
        public float    weaponReloadActualPercent;
        public float    weaponShowDuration; // время переключения на новое оружие
        public float    weaponHideDuration; // время переключения с текущего оружия
        /// <summary>
        /// These are two points of the damage-by-distance curve. Each distance pairs with the
        /// damage field of the same Min/Max suffix.
        /// </summary>
        [ES.Hint("на этом расстоянии оружение наносит weaponDamageOnMinDistance")]
        public float    weaponMinDistance; // дистанция с урон в weaponDamageOnMinDistance
        [ES.Hint("на этом расстоянии оружение наносит weaponDamageOnMaxDistance")]
        public float    weaponMaxDistance; // дистанция с урон в weaponDamageOnMaxDistance
        [ES.Hint("урон на минимальном расстоянии")]
        public float    weaponDamageOnMinDistance; // урон на дистанции в weaponMinDistance
        [ES.Hint("урон на максимальном расстоянии")]
        public float    weaponDamageOnMaxDistance; // урон на дистанции в weaponMaxDistance
        /// <summary>
        /// The hit-zone multipliers scale the distance-based damage. 30 damage with
        /// weaponDamageHead 2 gives 60.
        /// </summary>
        [ES.Hint("множитель урона при попадании в голову")]
        public float    weaponDamageHead; // урон в голову (множитель к общему урону)
        [ES.Hint("множитель урона при попадании в тушку")]
        public float    weaponDamageBody; // урон в туловище (множитель к общему урону)
        [ES.Hint("множитель урона при попадании в руку")]
        public float    weaponDamageArm; // урон в руки (множитель к общему урону)
        [ES.Hint("множитель урона при попадании в ногу")]
        public float    weaponDamageLeg; // урон в ноги (множитель к общему урону)
        /// <summary>
        /// 0.25 lets a quarter of the damage ignore armour.
        /// </summary>
        [ES.Hint("доля урона, которая может игнорировать броню")]
        public float    weaponArmourPenetration; // пробивает%
        [ES.Hint("для режима burst, длина очереди, которая производится на одно нажатие кнопки выстрела")]
        public float    weaponFireBurstLength; // длина очереди
        [ES.Hint("интервал между очередями в режиме burst, в секундах")]
        public float    weaponFireBurstInterval; // перерыв между очередями в секундах
        /// <summary>
        /// Example: 600 rounds per minute is 10 shots per second, 0.1 s apart.
        /// </summary>
        [ES.Hint("Rounds per minute")]
        public float    weaponFireRate; // скорострельность выстрелов в минуту
        [ES.Hint("сколько пуль вылетает за выстрел (для дробовиков)")]
        public float    bulletsPerShot; // сколько пуль вылетает за выстрел
        [ES.Hint("количество первых выстрелов вызывающих меньшее отклонение камеры")]
        public float    viewKickReducedKickBullets; // количество первых выстрелов со сниженным отклонением камеры
        [ES.Hint("уменьшение отклонения камеры для нескольких первых попаданий")]
        public float    viewKickReducedKickPercent;
        /// <summary>
        /// Keep the signs the hints give. The X pair straddles zero with the minimum non-positive,
        /// while the Y pair has its minimum non-negative and its maximum non-positive.
        /// </summary>
        [ES.Hint("нижний предел скорости отклонения камеры по горизонтали при попадании (<= 0)")]
        public float    viewKickVMinX; // минимальная горизонтальная угловая скорость (<= 0)
        [ES.Hint("верхний предел скорости отклонения камеры по горизонтали при попадании (>= 0)")]
        public float    viewKickVMaxX; // максимальная горизонтальная угловая скорость (>= 0)
        [ES.Hint("верхний предел скорости отклонения камеры по вертикали при попадании (>= 0)")]
        public float    viewKickVMinY; // минимальная вертикальная угловая скорость (>= 0)
        [ES.Hint("верхний предел скорости отклонения камеры по вертикали при попадании (<= 0)")]
        public float    viewKickVMaxY; // максимальная вертикальная угловая скорость (<= 0)
        [ES.Hint("величина ускорения возврата к исходному положению")]
        public float    viewKickCenterAccMagnitude; // угловое ускорение возврата к нулю
        [ES.Hint("максимальное отклонение по горизонтали")]
        public float    viewKickPitchLimit; // максимальное отклонение по горизонтали
        [ES.Hint("максимальное отклонение по вертикали")]
        public float    viewKickYawLimit; // максимальное отклонение по вертикали
        [ES.Hint("скорость отклонения на единицу урона")]
        public float    flinchAmountPerDamageUnit; // скорость отклонения на единицу урона
        [ES.Hint("максимальная скорость отклонения")]
        public float    flinchSpeed; // максимальная скорость отклонения
        [ES.Hint("максимальный наклон (вперёд, назад)")]
        public float    flinchLimit; // максимальный наклон (вперёд, назад)
        [ES.Hint("количество первых выстрелов вызывающих меньшее отклонение оружия")]
        public float    gunKickReducedKickBullets; // количество первых выстрелов со сниженным отклонением оружия
        [ES.Hint("уменьшение отклонения оружия для нескольких первых выстрелов")]
        public float    gunKickReducedKickPercent;
        [ES.Hint("нижний предел скорости отклонения оружия по горизонтали (<= 0)")]
        public float    gunKickVMinX; // минимальная горизонтальная угловая скорость (<= 0)
        [ES.Hint("верхний предел скорости отклонения оружия по горизонтали (>= 0)")]
        public float    gunKickVMaxX; // максимальная горизонтальная угловая скорость (>= 0)
        [ES.Hint("верхний предел скорости отклонения оружия по вертикали (>= 0)")]
        public float    gunKickVMinY; // минимальная вертикальная угловая скорость (>= 0)
        [ES.Hint("верхний предел скорости отклонения оружия по вертикали (<= 0)")]
        public float    gunKickVMaxY; // максимальная вертикальная угловая скорость (<= 0)
        [ES.Hint("величина ускорения возврата к исходному положению")]
        public float    gunKickCenterAccMagnitude; // угловое ускорение возврата к нулю
        [ES.Hint("максимальная скорость отклонения оружия")]
        public float    gunKickSpeedMax; // кламп на скорость
        [ES.Hint("сопротивление скорости движения оружия")]
        public float    gunKickSpeedDecay; // сопротивление скорости движения
        [ES.Hint("сопротивление скорости движения оружия, действующее в пользу возврата к исходному положению")]
        public float    gunKickStaticDecay; // сопротивление скорости, действующее в пользу возврата к нулю в положении
        [ES.Hint("максимальное отклонение оружия по горизонтали")]
        public float    gunKickLimitX; // предел по x
        [ES.Hint("максимальное отклонение оружия по вертикали")]
        public float    gunKickLimitY; // предел по y
        [ES.Hint("если отклонение окажется в рамках мёртвой зоны, движение будет прекращено (положение)")]
        public float    gunKickDeadZone; // положение, в котором действует демпфер
        [ES.Hint("если отклонение окажется в рамках мёртвой зоны, движение будет прекращено (скорость)")]
        public float    gunKickVelocityDeadZone; // скорость, при которой действует демпфер
        [ES.Hint("скорость увеличения прицела во время движения игрока")]
        public float    spreadMoveAddRate; // насколько сильно увеличится прицел за единицу скорости игрока
        [ES.Hint("скорость уменьшения прицела к минимальному размеру")]
        public float    spreadDecayRate; // с какой скоростью прицел будет сбрасываться в минимальный размер, когда нет перемещения и стрельбы
        /// <summary>
        /// Example: with spreadMax 10, spreadFireAdd 0.1 adds 1 per shot.
        /// </summary>
        [ES.Hint("доля от максимального диаметра разброса, на которую увеличивается диаметр разброса при 1 выстреле")]
        public float    spreadFireAdd; // насколько сильно увеличится прицел за один выстрел (0..1, доля от максимального размера)
        /// <summary>
        /// Like spreadFireAdd, this is a fraction of spreadMax, so 0.2 with spreadMax 10 gives a
        /// fixed diameter of 2 while aiming.
        /// </summary>
        [ES.Hint("диаметр разброса при прицеливании - постоянный, на него не влияют параметры движения (не увеличивается во время ходьбы и прыжков)")]
        public float    spreadADS; // насколько сильно раскрыть прицел, когда ADS? (0..1, доля от максимального размера)
        public float    spreadMin;
        public float    spreadMax;
        [ES.Hint("0 - не снайпер, 1 - снайпер")]
        public float    sniper;
        [ES.Hint("скорость покачивания камеры из бока в бок при прицеливании со снайперским прицелом")]
        public float    sniperSwaySpeedPitch; // скорость покачивания из бока в бок
        [ES.Hint("скорость покачивания камеры по вертикали при прицеливании со снайперским прицелом")]
        public float    sniperSwaySpeedYaw; // скорость покачивания по вертикали
        [ES.Hint("максимальное отклонение камеры в градусах при прицеливании со снайперским прицелом")]
        public float    sniperSwayAmplitude; // максимальное отклонение в градусах
        /// <summary>
        /// Example: amplitude 2 degrees with multiplier 1.5 grows to 3 degrees when out of breath.
        /// </summary>
        [ES.Hint("увеличение максимального отклонения камеры в градусах при прицеливании со снайперским прицелом при одышке (>1)")]
        public float    sniperSwayAmplitudeMultiplier; // увеличение максимального отклонения в градусах при одышке
        [ES.Hint("скорость уменьшения покачивания при задержке дыхания при прицеливании со снайперским прицелом")]
        public float    sniperSwayStabilizationSpeed; // скорость уменьшения покачивания при задержке дыхания
        [ES.Hint("скорость увеличения отклонения камеры при прицеливании со снайперским прицелом при одышке")]
        public float    sniperSwayIncreaseSpeed; // скорость увеличения отклонения при одышке
        [ES.Hint("1 - перезарядка по одному патрону, 0 - обычная перезарядка")]
        public float    reloadOneByOne;
        /// <summary>
        /// Example: cooldown 5, amount 10 and tick 0.5 heal 20 health per second once 5 s pass
        /// without damage. Reaching regenerationThreshold heals straight to maximum.
        /// </summary>
        [ES.Hint("время от последнего ранения после которого включается регенерация")]
        public float    regenerationCooldown;
        [ES.Hint("если health больше этого порога, то сразу долечивается до максимума")]
        public float    regenerationThreshold;
        [ES.Hint("сколько восстанавливается за один тик регенерации")]
        public float    regenerationAmount;
        [ES.Hint("интервал между тиками регенерации")]
        public float    regenerationTickTime;
        /// <summary>
        /// The three speeds are thresholds in rising order, each paired with the damage field of
        /// the same level.
        /// </summary>
        [ES.Hint("скорость падения, необходимая для получения урона 1 (минимум)")]
        public float    fallDamageSpeedMinimum;
        [ES.Hint("скорость падения, необходимая для получения урона 2 (средний)")]
        public float    fallDamageSpeedMedium;
        [ES.Hint("скорость падения, необходимая для получения урона 3 (максимум)")]
        public float    fallDamageSpeedMaximum;
        /// <summary>
        /// The damage is a fraction of maximum health, so 0.3 with 100 maximum health takes 30.
        /// </summary>
        [ES.Hint("Урон, получаемый при скорости падения 1 (в процентах от максимума здоровья 0..1)")]
        public float    fallDamageMinimum;
        [ES.Hint("Урон, получаемый при скорости падения 2 (в процентах от максимума здоровья 0..1)")]
        public float    fallDamageMedium;
        [ES.Hint("Урон, получаемый при скорости падения 3 (в процентах от максимума здоровья 0..1)")]
        public float    fallDamageMaximum;
        /// <summary>
        /// Example: regain 0.5 restores full jump height 2 s after a jump. With jumpCDMinToJump 0.3
        /// the next jump is allowed after 0.6 s, at 30% of full height.
        /// </summary>
        [ES.Hint("Cкорость восстановления кулдауна для прыжка (доли/сек). Кулдаун - это множитель (0..1) к максимальной высоте прыжка. При прыжке он сбрасывается в 0, со временем восстанавливается до 1")]
        public float    jumpCDRegainSpeed;
        [ES.Hint("Минимальное значения кулдауна, при котором по пробелу будет совершен прыжок")]
        public float    jumpCDMinToJump;
        /// <summary>
        /// Per the hints, mineMinDamageDistance is the blast radius and mineMaxDamageDistance the
        /// inner distance past which damage drops. So the "max" distance is the smaller of the two.
        /// </summary>
        [ES.Hint("Минимальный урон, наносимый миной")]
        public float    mineMinDamage;
        [ES.Hint("Максимальный урон, наносимый миной")]
        public float    mineMaxDamage;
        [ES.Hint("Радиус взрыва")]
        public float    mineMinDamageDistance;
        [ES.Hint("Расстояние от эпицентра, превышение которого позволяет получить меньший урон")]
        public float    mineMaxDamageDistance;
        /// <summary>
        /// This is a whole count per life held as a float, like grenadeCount and beaconCount.
        /// </summary>
        [ES.Hint("Число мин на жизнь")]
        public float    mineCount;
        [ES.Hint("Задержка перед в взрывом в секундах")]
        public float    mineExplosionDelay;
        /// <summary>
        /// The grenade fields follow the mine layout: grenadeMaxDamageDistance is the inner,
        /// smaller distance, and grenadeMinDamageDistance is the blast radius.
        /// </summary>
        [ES.Hint("Минимальный урон, наносимый гранатой")]
        public float    grenadeMinDamage;
        [ES.Hint("Максимальный урон, наносимый гранатой")]
        public float    grenadeMaxDamage;
        [ES.Hint("Радиус взрыва")]
        public float    grenadeMinDamageDistance;
        [ES.Hint("Расстояние от эпицентра, превышение которого позволяет получить меньший урон")]
        public float    grenadeMaxDamageDistance;
        [ES.Hint("Число гранат на жизнь")]
        public float    grenadeCount;
        [ES.Hint("Расстояние, на котором маяк видит противника")]
        public float    beaconDetectionRange;
        [ES.Hint("Число маячков на жизнь")]
        public float    beaconCount;
        [ES.Hint("Расстояние, на котором проходят повреждения у ножа")]
        public float    knifeRange;
        [ES.Hint("Радиус поражения")]
        public float    knifeRadius;
        [ES.Hint("Сколько процентов от максимального здоровья снимается")]
        public float    knifeDamagePercent;
        [ES.Hint("Число минимального урона от ножа (всегда 100%, пробивает броню полностью)")]
        public float    knifeDamageMin;
        [ES.Hint("Длительность анимации ножа (стартует мгновенно)")]
        public float    knifeDuration;
        [ES.Hint("Сколько подбирать патронов")]
        public float    pickupAmmo;
        [ES.Hint("Сколько подбирать здоровья")]
        public float    pickupHealth;
    }
}
