using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Compras de monedas en la tienda (Unity IAP). Cada pack da las monedas que muestra
/// UIPanelMonedasExtra (450, 1000 y 2500); solo una compra completada las da.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
    public static Purchaser sInstance;

    public static readonly string sPack1 = "pack1";
    public static readonly string sPack2 = "pack2";
    public static readonly string sPack3 = "pack3";

    private IStoreController mStoreController;

    void Awake()
    {
        sInstance = this;
    }

    void Start()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance();
        builder.AddProduct(sPack1, ProductType.Consumable);
        builder.AddProduct(sPack2, ProductType.Consumable);
        builder.AddProduct(sPack3, ProductType.Consumable);
        UnityPurchasing.Initialize(this, builder);
    }

    public void BuyPack1()
    {
        Comprar(sPack1);
    }

    public void BuyPack2()
    {
        Comprar(sPack2);
    }

    public void BuyPack3()
    {
        Comprar(sPack3);
    }

    private void Comprar(string producto)
    {
        if (mStoreController == null)
        {
            MostrarError();
            return;
        }
        MiribexGoogleAnalithics.Event("comproOro", producto, Application.platform + "", 0);
        mStoreController.InitiatePurchase(producto);
    }

    public void OnInitialized(IStoreController controller)
    {
        mStoreController = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogWarning("Tienda no disponible: " + error);
    }

    /// <summary>
    /// Compra pagada: se suman las monedas del pack, se avisa y se sube el saldo.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        string id = args.purchasedProduct.definition.id;
        int monedas = 0;
        if (id == sPack1)
        {
            monedas = 450;
        }
        else if (id == sPack2)
        {
            monedas = 1000;
        }
        else if (id == sPack3)
        {
            monedas = 2500;
        }
        if (monedas > 0)
        {
            UserManager.AddMonedas(monedas);
            UIManager.sInstance.ShowNotificacionMonedas(IdiomaManager.GetString("NOTIFICACION_MONEDAS_COMPRADAS"));
            UIManager.sInstance.ActualizarMonedas();
            UserManager.SetMonedas();
            MiribexGoogleAnalithics.Event("comproOro", id + "-pagado", Application.platform + "", monedas);
        }
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Compra sin pagar o cancelada: no se da nada; solo se avisa si no fue el jugador quien la
    /// cancelo.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log("Compra fallida: " + (product != null ? product.definition.id : "") + " " + failureReason);
        if (failureReason != PurchaseFailureReason.UserCancelled)
        {
            MostrarError();
        }
    }

    private void MostrarError()
    {
        UIManager.sInstance.GoToMensajeError(IdiomaManager.GetString("ERROR_COMPRA"), IdiomaManager.GetString("OK"), () =>
        {
            UIManager.sInstance.mUIPanelMensajeError.OnClickCerrar();
        });
    }
}
