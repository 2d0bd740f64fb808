/*
 * Contract for sharing a tour, given the controller from which the share is started.
 */
using System.Threading.Tasks;
using LorroLin.CultureWalks.API.Models;
using LorroLin.CultureWalks.App.Models;
using WelbeBex.Xplat.UI;

namespace LorroLin.CultureWalks.App.Services
{
    public interface IShareService
    {
        Task ShareTourAsync(Tour tour, IViewController fromController);
    }
}
