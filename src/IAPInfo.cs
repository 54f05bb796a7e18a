/*
 * Holds one in-app purchase product; the constructor copies product_id into pack_name and leaves
 * priceTag, title and description null.
 */
using UnityEngine;

// 有关 IAP 商品的信息
public class IAPInfo
{
	public string product_id; // 该商品唯一id
	public string pack_name;
	public string priceTag;  // 该商品价格标签
	public bool consumable; //  是否是消耗品
	public string title;
	public string description; // 商品描述
    public IAPInfo(string product_id, bool consumable)
	{
		this.product_id = product_id;
		this.pack_name = product_id;
		this.consumable = consumable;
	}
}
