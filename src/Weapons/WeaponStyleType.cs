namespace Weapons
{
	//Стиль боя, выбирает контроллер анимаций
	public enum WeaponStyleType
	{
		OneHand,
		TwoHand,
		OneHandShield
	}
}
