using ES;
using BEPUutilities;


namespace Common
{
    /// <summary>
    /// Per-character stance and movement state. A default struct starts as Stand, Stop, Hip,
    /// Resting, Ground and OnGround, because each enum's first member is 0.
    /// </summary>
    public struct CharacterState : ES.IComponent
	{
        public enum Body
        {
            Stand,   // стоит в полный рост
            Crouch // приседает
        }

        public enum Move
        {
            Stop,   // не двигается
            Walk, // на шифте
            Run   // на шифте и вперёд
        }

        public enum Aim
        {
            Hip, // прицеливание от бедра
            Aim // прицеливание со спины
        }
        
        public enum Breath
        {
            Resting,       // обычное состояние
            HoldingBreath, // задержка дыхания
            Winded,        // одышка, мешающая прицеливанию из снайперской винтовки
            Regaining      // ожидание восстановления дыхания
        }
        
        public enum Ground
        {
            Ground, // гравитация отключена
            Air,    // гравитация включена
            Landing // только что приземлился
        }

        /// <summary>
        /// Kept apart from Ground so that being in the air can be told apart as a jump or a fall.
        /// </summary>
        public enum AirReason
        {
            OnGround, // не в воздухе
            BecauseJumped, // отключено трение, каждый тик в вектор скорости добавляется вектор по направлению (нам отправляют 0-1)
            BecauseFell // over'n'out
        }

        public Body         body;
        public Move         move;
        public Aim          aim;
        public Breath       breath;
        public Ground       ground;
        public bool         runTrigger;
        public bool         holdBreathTrigger;
        public AirReason    whyInAir;
	};
}
