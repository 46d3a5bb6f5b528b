/*
 * Shape of the payment endpoint's JSON reply, mapped by LitJson onto matching field names.
 */
using UnityEngine;
using Api;

public class PaymentData
{
	public TUser[] t_user;
	public PaymentStatus[] payment_status;
	public int sum_voucher;
}

public class PaymentStatus
{
	public string propaty_code;
	public string product_identity;
}
