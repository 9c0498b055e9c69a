/*
 * Adds extension methods that apply one arithmetic operation to a single DamageType's count in a
 * PointVault, turning multiply and divide into a deposit or withdrawal of the difference.
 */
using System;

[Serializable]
public static class PointVaultOperation
{
	public static void PerformOperation(this PointVaultBehaviour pointVaultBehaviour, PointVaultOperationType operationType, DamageType damageType, decimal amount)
	{
		// An operation type outside the four cases leaves the vault untouched.
		switch(operationType)
		{
			case PointVaultOperationType.Addition:
				pointVaultBehaviour.PointVault.AdditionOperation(damageType, amount);
				break;

			case PointVaultOperationType.Subtraction:
				pointVaultBehaviour.PointVault.SubtractOperation(damageType, amount);
				break;

			case PointVaultOperationType.Multiplication:
				pointVaultBehaviour.PointVault.MultiplyOperation(damageType, amount);
				break;

			case PointVaultOperationType.Division:
				pointVaultBehaviour.PointVault.DivisionOperation(damageType, amount);
				break;
		}
	}

	static void AdditionOperation(this PointVault pointVault, DamageType damageType, decimal amount)
	{
		pointVault.Deposit(damageType, amount);
	}

	public static void SubtractOperation(this PointVault pointVault, DamageType damageType, decimal amount)
	{
		pointVault.TryWithdraw(amount, damageType);
	}

	public static void MultiplyOperation(this PointVault pointVault, DamageType damageType, decimal amount)
	{
		// Example: a count of 10 and an amount of 3 give 30, so 20 is deposited. An amount at or
		// below 1 yields a non-positive difference, which Deposit ignores.
		decimal currentAmount = pointVault.GetObservableCount(damageType).Current;
		decimal newAmount = currentAmount * amount;
		decimal depositAmount = newAmount - currentAmount;

		pointVault.Deposit(damageType, depositAmount);
	}

	public static void DivisionOperation(this PointVault pointVault, DamageType damageType, decimal amount)
	{
		decimal currentAmount = pointVault.GetObservableCount(damageType).Current;
		// Example: a count of 12 and an amount of 4 give 3, so 9 is withdrawn from that type. An
		// amount of zero makes this division throw DivideByZeroException.
		decimal newAmount = currentAmount / amount;
		decimal withdrawAmount = currentAmount - newAmount;

		pointVault.TryWithdraw(withdrawAmount, damageType);
	}
}
