/*
 * Fills a panel with one player's progress in an online match and decides what its single action
 * button does. OnInitRival shows another player and lets the local user send a reminder, while
 * OnInitYo shows the local player and lets them start their round. Both init methods store the
 * match and user in fields, rebind the shared Aceptar button and finish by choosing the match-type
 * sprites. OnClickNotificarRival adds to UserManager.mToquesTemporalesUsuarios, which OnInitRival
 * reads, so a sent reminder hides the button on later openings too. Static labels come from
 * SetIdioma in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIPanelInfoUsuario : UIPanel {

	//CAMPOS NO EDITABLES
	[HideInInspector] private PartidaOnline mPartida;
	[HideInInspector] private UsuarioOnline mUsuario;

	//CAMPOS EDITABLES
	public Button mButtonVolver;
	public Text mTextTitulo;
	public Text mTextRondaActual;
	public Text mTextPartidasGanadas;
	public Text mTextPartidasGanadasCant;
	public Text mTextPuntuaciones;
	public Text mTextPuntuacionesUltima;
	public Text mTextPuntuacionesActual;
	public Text mTextPuntuacionesUltimaCant;
	public Text mTextPuntuacionesActualCant;
	public Button mButtonAceptar;
	public Text mTextButtonAceptar;
	public Text mTextInfoAdicional;
	public Image mImagePartidaUltima;
	public Image mImagePartidaActual;

	//METODOS
	void Start() {
		SetIdioma();
		mButtonVolver.onClick.AddListener(() => { OnClickButtonVolver();});
	}

	public void SetIdioma() {
		mTextPartidasGanadas.text = IdiomaManager.GetString("PARTIDAS_GANADAS");
		mTextPuntuaciones.text = IdiomaManager.GetString("PUNTUACIONES");
		mTextPuntuacionesUltima.text = IdiomaManager.GetString("ULTIMA");
		mTextPuntuacionesActual.text = IdiomaManager.GetString("ACTUAL");
	}

	/// <summary>
	/// Chooses between a score, a waiting message or the reminder button. With mPuntuacionRonda 0,
	/// no stored reminder and mFecha one hour ahead in UTC, now plus two hours is later, so the
	/// button shows. With mFecha three hours ahead it stays hidden and the waiting text appears.
	/// </summary>
	public void OnInitRival(PartidaOnline partida, UsuarioOnline usuario) {
		mPartida = partida;
		mUsuario = usuario;
		mTextTitulo.text = mUsuario.mNombre + "";
		mTextButtonAceptar.text = IdiomaManager.GetString("RIVAL_AVISO");
		mTextRondaActual.text = IdiomaManager.GetString("RONDA")+" "+ partida.mPartidas;
		mTextPartidasGanadasCant.text = usuario.mRondasGanadas + "/" + usuario.mRondasJugadas;
		mTextInfoAdicional.gameObject.SetActive (false);
		// A previous-round score of zero or less shows "-"; the number shown is the type-specific
		// visible score, not the raw value tested here.
		if (usuario.mPuntuacionRondaAnterior > 0) {
			mTextPuntuacionesUltimaCant.text = usuario.mPuntuacionAnteriorVisiblePorTipo + "";
		} else {
			mTextPuntuacionesUltimaCant.text = "-";
		}
		// A positive current-round score means this player already played the round, so no
		// reminder is offered.
		if (usuario.mPuntuacionRonda > 0) {
			mTextPuntuacionesActualCant.text = usuario.mPuntuacionVisiblePorTipo + "";
			mButtonAceptar.gameObject.SetActive (false);
			mTextInfoAdicional.text = IdiomaManager.GetString("YA_HA_JUGADOR_SU_TURNO");
			mTextInfoAdicional.gameObject.SetActive (true);
		} else {
			mTextPuntuacionesActualCant.text = "-";
			// The key is built from the user id and the match key exactly as OnClickNotificarRival
			// builds it, so each rival can be reminded once per match while that entry exists.
			if (UserManager.mToquesTemporalesUsuarios.ContainsKey(mUsuario.mID + mPartida.mKey)) {
				mButtonAceptar.gameObject.SetActive (false);
				mTextInfoAdicional.text = IdiomaManager.GetString("ESPERANDO_A_QUE_JUEGUE");
				mTextInfoAdicional.gameObject.SetActive (true);
			} else {
				DateTime timeUTC = DateTime.UtcNow; 
				DateTime fechaUsuario = mUsuario.mFecha.ToUniversalTime ();
				if (timeUTC.AddHours(2).CompareTo (fechaUsuario) > 0) {
					mButtonAceptar.gameObject.SetActive (true);
				} else {
					mButtonAceptar.gameObject.SetActive (false);
					mTextInfoAdicional.text = IdiomaManager.GetString("ESPERANDO_A_QUE_JUEGUE");
					mTextInfoAdicional.gameObject.SetActive (true);
				}
			}
		}
	
		// Both init methods reuse this button; clearing first keeps a reused panel from also
		// firing the previous mode's handler.
		mButtonAceptar.onClick.RemoveAllListeners ();
		mButtonAceptar.onClick.AddListener(() => { OnClickNotificarRival();});
		// Time-limited means a target time strictly between 5 and 300: 60 counts, while 5 and 300
		// do not.
		SetStatusTipoPartida (partida.mNivel.mTipoPartida, (partida.mNivel.mTiempoObjetivo > 5f && partida.mNivel.mTiempoObjetivo < 300f));
	}

	public void OnInitYo(PartidaOnline partida, UsuarioOnline usuario) {
		mPartida = partida;
		mUsuario = usuario;
		mTextTitulo.text = mUsuario.mNombre + "";
		mTextButtonAceptar.text = IdiomaManager.GetString("JUGAR_RONDA");
		mTextRondaActual.text = IdiomaManager.GetString("RONDA")+" "+ partida.mPartidas;
		mTextPartidasGanadasCant.text = usuario.mRondasGanadas + "/" + usuario.mRondasJugadas;
		mTextInfoAdicional.gameObject.SetActive (false);
		if (usuario.mPuntuacionRondaAnterior > 0) {
			mTextPuntuacionesUltimaCant.text = usuario.mPuntuacionAnteriorVisiblePorTipo + "";
		} else {
			mTextPuntuacionesUltimaCant.text = "-";
		}

		if (usuario.mPuntuacionRonda > 0) {
			mTextPuntuacionesActualCant.text = usuario.mPuntuacionVisiblePorTipo + "";
			mButtonAceptar.gameObject.SetActive (false);
			mTextInfoAdicional.gameObject.SetActive (true);
			mTextInfoAdicional.text = IdiomaManager.GetString("ESPERANDO_TURNO_RIVALES");
		} else {
			mTextPuntuacionesActualCant.text = "-";
			mButtonAceptar.gameObject.SetActive (true);
		}
		// Runs after the score check so that, with at most one user in the match, the
		// minimum-players message replaces any waiting text and the button stays hidden even when
		// no score exists yet.
		if (mPartida.mUsuarios.Count <= 1) {
			mButtonAceptar.gameObject.SetActive (false);
			mTextInfoAdicional.text = IdiomaManager.GetString("2_JUGADORES_MINIMO");
			mTextInfoAdicional.gameObject.SetActive (true);
		}
		mButtonAceptar.onClick.RemoveAllListeners ();
		mButtonAceptar.onClick.AddListener(() => { OnClickJugar();});
		SetStatusTipoPartida (partida.mNivel.mTipoPartida, (partida.mNivel.mTiempoObjetivo > 5f && partida.mNivel.mTiempoObjetivo < 300f));
	}

	/// <summary>
	/// Every case sets both images to the same sprite. TIEMPO ignores the time-limit flag, and any
	/// other enum value leaves the current sprites in place.
	/// </summary>
	private void SetStatusTipoPartida(TIPO_PARTIDA tipo, bool isLimitadaTiempo) {
		switch (tipo) {
		case TIPO_PARTIDA.ALTURA:
			if (isLimitadaTiempo) {
				mImagePartidaUltima.sprite = Precargador.sInstance.mSpritePartidaAlturasLimitadaTiempo;
				mImagePartidaActual.sprite = Precargador.sInstance.mSpritePartidaAlturasLimitadaTiempo;
			} else {
				mImagePartidaUltima.sprite = Precargador.sInstance.mSpritePartidaAlturas;
				mImagePartidaActual.sprite = Precargador.sInstance.mSpritePartidaAlturas;
			}
			break;
		case TIPO_PARTIDA.PUNTUACION:
			if (isLimitadaTiempo) {
				mImagePartidaUltima.sprite = Precargador.sInstance.mSpritePartidaPtosLimitadaTiempo;
				mImagePartidaActual.sprite = Precargador.sInstance.mSpritePartidaPtosLimitadaTiempo;
			} else {
				mImagePartidaUltima.sprite = Precargador.sInstance.mSpritePartidaPtos;
				mImagePartidaActual.sprite = Precargador.sInstance.mSpritePartidaPtos;
			}
			break;
		case TIPO_PARTIDA.PERFECTOS:
			if (isLimitadaTiempo) {
				mImagePartidaUltima.sprite = Precargador.sInstance.mSpritePartidaPerfectosLimitadaTiempo;
				mImagePartidaActual.sprite = Precargador.sInstance.mSpritePartidaPerfectosLimitadaTiempo;
			} else {
				mImagePartidaUltima.sprite = Precargador.sInstance.mSpritePartidaPerfectos;
				mImagePartidaActual.sprite = Precargador.sInstance.mSpritePartidaPerfectos;
			}
			break;
		case TIPO_PARTIDA.TIEMPO:
			mImagePartidaUltima.sprite = Precargador.sInstance.mSpritePartidaTiempos;
			mImagePartidaActual.sprite = Precargador.sInstance.mSpritePartidaTiempos;
			break;
		}
	}

	private void OnClickButtonVolver() {
		SonidoManager.sInstance.PlaySonido (SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);
		this.gameObject.SetActive(false);
	}

	private void OnClickJugar() {
		SonidoManager.sInstance.PlaySonido (SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);
		TowerManager.sInstance.tOtroTouchScreenTime = Time.time;
		this.gameObject.SetActive(false);
		UIManager.sInstance.mUIPanelInicio.gameObject.SetActive (false);
		UIManager.sInstance.mUIMultiplayerIndividual.OnClickCerrar ();
		UIManager.sInstance.mUIPanelInGame.SetVisiblePanelPuntuacion (true);
		// The coroutine is started on UIManager because this panel's GameObject was deactivated
		// above, and Unity cannot start coroutines on an inactive object; OnInitOnline runs only
		// from the loading callback.
		UIManager.sInstance.StartCoroutine (UIManager.sInstance.OnCoroutineLoadingFullScreen (() => {
			TowerManager.sInstance.OnInitOnline(mPartida);
		}));
	}

	private void OnClickNotificarRival() {
		SonidoManager.sInstance.PlaySonido (SonidoManager.sInstance.mClipNotificacionEnviada, TowerManager.sInstance.mCamera.transform.position);
		// Recorded before the request and regardless of its result, since the result callback is
		// empty; OnInitRival then keeps the button hidden for this rival and match.
		UserManager.mToquesTemporalesUsuarios.Add (mUsuario.mID + mPartida.mKey, 1);
		WWWManager.sInstance.EnviarToqueUsuario (mUsuario.mID, mPartida.mKey, (string res) => { });
		mButtonAceptar.gameObject.SetActive (false);
	}
}
